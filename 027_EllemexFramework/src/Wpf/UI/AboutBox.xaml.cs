/*
 * Code-behind for the about window. It opens a web page from a hyperlink without making the UI
 * thread wait, and animates the application definition text when that text is taller than its
 * canvas. The animation uses two DoubleAnimations from a storyboard resource, whose timings and
 * values are set again from the measured heights each time the text box loads.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.Wpf.UI
{
    /// <summary>
    /// AboutBox window
    /// </summary>
    public partial class AboutBox
    {
        /// <summary>
        /// The storyboard is looked up once in the constructor, and storyboardRuns records whether
        /// Begin has been called since the last reset.
        /// </summary>
        readonly System.Windows.Media.Animation.Storyboard applicationDefinitionStoryboard;
        bool storyboardRuns;

        #region Constructor

        /// <summary>
        /// Creates a new AboutBox object.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();
            // InitializeComponent must run first so that the named text box exists.
            applicationDefinitionStoryboard = (System.Windows.Media.Animation.Storyboard)ApplicationDefinitionTextbox.FindResource("ApplicationDefinitionStoryboard");
        }
        #endregion
        
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start runs on a background thread through ThrowAway, so the click returns at
            // once. A Win32Exception is logged as a warning, and ThrowAway traces any other
            // exception.
            ThrowAway.Invoke(() =>
                                    {
                                        try
                                        {
                                            Process.Start("https://www.vendor.example");
                                        }
                                        catch (System.ComponentModel.Win32Exception ex)
                                        {
                                            Logger.Warn("Launching Ellemex website failed", ex);
                                        }
                                    }               
                );
        }

        private void ApplicationDefinitionTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateAnimation();
        }

        private void UpdateAnimation()
        {
            if (storyboardRuns)
            {   
                // if the storyboard is running we need to stop and reset it first
                applicationDefinitionStoryboard.Pause(this);
                // Seeking to zero after Pause puts both animations back at their start before they
                // are set up again.
                applicationDefinitionStoryboard.Seek(this, TimeSpan.FromSeconds(0), System.Windows.Media.Animation.TimeSeekOrigin.BeginTime);
                storyboardRuns = false;
            }

            var definitionHeight = ApplicationDefinitionTextbox.ActualHeight;
            var animationHeight = ApplicationDefinitionCanvas.ActualHeight;

            // show/hide animation depending on existence of application definition string
            ApplicationDefinitionContainer.Visibility = string.IsNullOrEmpty(ApplicationDefinitionTextbox.Text) ? Visibility.Hidden : Visibility.Visible;
                       
            // Nothing is animated when the canvas has no height yet or the text fits inside it;
            // the container's visibility has already been updated above.
            if (animationHeight <= 0 || definitionHeight <= animationHeight)
            {
                return;
            }

            // The storyboard resource must hold at least two children and both must be
            // DoubleAnimations, or these casts fail.
            var firstAnimation = (System.Windows.Media.Animation.DoubleAnimation)applicationDefinitionStoryboard.Children[0];
            var secondAnimation = (System.Windows.Media.Animation.DoubleAnimation)applicationDefinitionStoryboard.Children[1];

            // The first pass lasts 1.2 seconds per line of text, so 10 lines give 12 seconds.
            var animationDuration = ApplicationDefinitionTextbox.LineCount * 1.2;

            // first animation
            firstAnimation.BeginTime = TimeSpan.FromSeconds(4);
            firstAnimation.Duration = TimeSpan.FromSeconds(animationDuration);
            firstAnimation.From = 0;
            firstAnimation.To = -definitionHeight;

            // second animation
            var secondAnimationStartTime = 4 + animationDuration;

            // duration corrected to height ratio
            var secondAnimationDuration = (animationHeight / definitionHeight) * animationDuration;

            // The second animation starts when the first ends and lasts in proportion to the
            // heights, so it moves at the same speed. With a canvas of 100, text of 300 and 12
            // seconds, it runs from 100 to 0 for 4 seconds starting at 16 seconds, which is 25
            // units per second, the same as 300 over 12.
            secondAnimation.BeginTime = TimeSpan.FromSeconds(secondAnimationStartTime);
            secondAnimation.Duration = TimeSpan.FromSeconds(secondAnimationDuration);
            secondAnimation.From = animationHeight;
            secondAnimation.To = 0;

            // start animation
            applicationDefinitionStoryboard.Begin(this, true);
            // Begin is called with isControllable set to true, which the Pause and Seek calls in a
            // later update need.
            storyboardRuns = true;
        }
	}
}
