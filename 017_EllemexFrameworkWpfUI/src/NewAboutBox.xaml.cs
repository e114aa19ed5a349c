using Ellemex.Framework.Toolkit;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Ellemex.Framework.Wpf.UI
{
    public partial class NewAboutBox : Window
    {
        EllemexApplication application;
        Storyboard applicationDefinitionStoryboard;
        private bool storyboardRuns;

        public NewAboutBox()
        {
            application = EllemexApplication.Current;
            if (application != null)
                application.UICultureChanged += UICultureChanged;
            InitializeComponent();

            // UpdateAnimation expects this storyboard's first two children to be DoubleAnimations:
            // the upward scroll, then the downward one.
            applicationDefinitionStoryboard = (Storyboard)ApplicationDefinitionTextbox.FindResource("ApplicationDefinitionStoryboard");
            // A failed resource lookup is swallowed and leaves the text as defined in markup.
            try
            {
                if (application != null)
                {
                    string copyrigth = application.FindResource("Ellemex.Global.Copyright").ToString();
                    copyrigth = copyrigth.Replace('\n', ' ');
                    string address = application.FindResource("Ellemex.Global.CompanyAddress").ToString();

                    txtCopyrightAndAddress.Text = copyrigth + " " + address;
                }
            }
            catch { }
        }

        /// <summary>
        /// Detaches the culture handler attached in the constructor.
        /// </summary>
        ~NewAboutBox()
        {
            if (application != null)
                application.UICultureChanged -= UICultureChanged;
        }

        void UICultureChanged(object sender, UICultureChangedEventArgs e)
        {
            UpdateAnimation();
        }

        void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            ThrowAway.Invoke(() =>
                {
                    try
                    {
                        Process.Start("http://www.vendor.example");
                    }
                    catch (Win32Exception ex)
                    {
                        Logger.Warn("Launching Ellemex website failed", ex);
                    }
                });
        }

        private void ApplicationDefinitionTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateAnimation();
        }

        private void UpdateAnimation()
        {
            if (storyboardRuns)
            {
                // Pausing and seeking to zero returns the text to its start before the timings are
                // changed.
                applicationDefinitionStoryboard.Pause(this);
                applicationDefinitionStoryboard.Seek(this, TimeSpan.FromSeconds(0), TimeSeekOrigin.BeginTime);

                storyboardRuns = false;
            }

            var tbHeight = ApplicationDefinitionTextbox.ActualHeight;
            var maxHeight = ApplicationDefinitionCanvas.ActualHeight;

            ApplicationDefinitionContainer.Visibility = string.IsNullOrEmpty(ApplicationDefinitionTextbox.Text) ? Visibility.Hidden : Visibility.Visible;
            // Nothing scrolls before the canvas is measured or when the text fits.
            if (maxHeight <= 0 || tbHeight <= maxHeight)
            {
                return;
            }

            var setUp = (DoubleAnimation)applicationDefinitionStoryboard.Children[0];
            var setDown = (DoubleAnimation)applicationDefinitionStoryboard.Children[1];

            var countLines = ApplicationDefinitionTextbox.LineCount;
            // Each line takes 1.2 seconds, so 10 lines scroll up over 12 seconds.
            var up = countLines * 1.2;

            setUp.BeginTime = TimeSpan.FromSeconds(4);
            setUp.Duration = TimeSpan.FromSeconds(up);
            setUp.From = 0;
            setUp.To = -tbHeight;

            // Canvas 100, text 250, up 12 gives 4.8 seconds, so both passes move at the same
            // speed.
            var down = (maxHeight / tbHeight) * up;

            setDown.BeginTime = TimeSpan.FromSeconds(4 + up);
            setDown.Duration = TimeSpan.FromSeconds(down);
            // The text re-enters from the canvas bottom, right after the upward pass ends.
            setDown.From = maxHeight;
            setDown.To = 0;

            // Begin with isControllable true lets the Pause and Seek calls act on it later.
            applicationDefinitionStoryboard.Begin(this, true);

            storyboardRuns = true;
        }
    }
}
