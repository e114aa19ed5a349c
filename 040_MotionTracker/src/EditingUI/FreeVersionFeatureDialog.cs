/*
 * Tells the user that a feature is not available under the current license and offers the action
 * that fits. The constructor reads LicenseHelper's product type, trial state and limitation
 * message to choose the title, icon, texts and which action button is shown. The text properties
 * are plain auto-properties that are set only there, for binding. Buttons and commands then launch
 * the companion app, start a purchase or close the dialog, and OnClosing turns any close that set
 * no result into false.
 */
using CommonUI.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    public partial class FreeVersionFeatureDialog : CommonUI.Controls.ShellDialogWindow, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// When fromStart is true, the frame keeps its default title with the app-logo icon, and
        /// trial users see the cancel button relabelled as continue or exit. When it is false, the
        /// upgrade title and icon are used.
        /// </summary>
        public FreeVersionFeatureDialog(bool fromStart)
        {
            this.InitializeComponent();
            this.DataContext = this;
            if (fromStart)
            {
                this.DialogFrame.DialogIcon = new Uri("pack://application:,,,/MTResources;component/Images/Dialog-AppLogo.png");
            }
            else
            {
                this.DialogFrame.DialogTitle = MotionTracker.MTResources.Strings.GetString("EditingUI.Upgrade");
                this.DialogFrame.DialogIcon = new Uri("pack://application:,,,/MTResources;component/Images/Dialog-Upgrade.svg");
            }
            // Every action button and the activate/sign-in text start collapsed, and each license
            // branch below makes visible only what applies to it.
            this.lauchstartBtn.Visibility = Visibility.Collapsed;
            this.upgradeBtn.Visibility = Visibility.Collapsed;
            this.buynowBtn.Visibility = Visibility.Collapsed;
            this.activateOrSigninText.Visibility = Visibility.Collapsed;
            // These are the defaults used when the license is neither free nor trial, and the
            // branches below overwrite them where needed.
            this.NotAvailableText = MotionTracker.MTResources.Strings.GetString("EditingUI.LaunchStart").Replace("[ELLEMEX_START]", "Ellemex Start");
            this.LaunchText = MotionTracker.MTResources.Strings.GetString("EditingUI.StartEllemexStart").Replace("[ELLEMEX_START]", "Ellemex Start");
            this.MessageTitle = MotionTracker.MTResources.Strings.GetString("EditingUI.FeatureNotVerified");
            this.ActivateOrSignin = MotionTracker.MTResources.Strings.GetString("EditingUI.ActivateOrSignin").Replace("[Product name]", "Ellemex Motion Tracker");
            if (LicenseHelper.Instance.ProductType == ProductType.FREE)
            {
                // A free user who cannot start the companion app is asked to buy PRO instead of
                // being offered to launch it.
                if (LicenseHelper.IsStartable == false)
                {
                    this.buynowBtn.Visibility = Visibility.Visible;
                    this.MessageTitle = MTResources.Strings.GetString("EditingUI.NotOwn");
                    this.NotAvailableText = MTResources.Strings.GetString("EditingUI.BuyToUse").Replace("[product name]", "Ellemex Motion Tracker PRO");
                    this.activateOrSigninText.Visibility = Visibility.Visible;
                }
                else
                    this.lauchstartBtn.Visibility = Visibility.Visible;
            }
            else if(LicenseHelper.Instance.ProductType == ProductType.TRIAL)
            {
                // Only a trial serial number gets the trial texts and the upgrade button, and
                // other trial states fall back to the launch button. TrialDays above zero means
                // the trial is running, and zero or less means it has expired.
                if(LicenseHelper.IsTrialSerialNumber)
                {
                    if (LicenseHelper.TrialDays > 0)
                        this.NotAvailableText = MTResources.Strings.GetString("EditingUI.CommonTrial").Replace("[product name]", "Ellemex Motion Tracker PRO");
                    else
                        this.NotAvailableText = MTResources.Strings.GetString("EditingUI.TrialExpiredDetail").Replace("[product name]", "Ellemex Motion Tracker PRO");
                    this.upgradeBtn.Visibility = Visibility.Visible;
                    this.activateOrSigninText.Visibility = Visibility.Visible;
                    var message = new LicenseMessage();
                    var titleStr = string.Empty;
                    var postStr = string.Empty;
                    // A refused AddPostEffects limitation that carries a message replaces the
                    // generic trial text. If the message has a newline, the text from two
                    // characters past the first newline is shown; otherwise the whole message is
                    // shown.
                    if (!LicenseHelper.CheckBoolLimitation("AddPostEffects", ref message) && !string.IsNullOrEmpty(message.content))
                    {
                        var index = message.content.IndexOf("\n");
                        if(index>=0)
                        {
                            titleStr = message.content.Substring(0, index);
                            postStr = message.content.Substring(index+2, message.content.Length - index- 2);
                            this.NotAvailableText = postStr;
                        }
                        else
                        {
                            this.NotAvailableText = message.content;
                        }
                    }
                    if (LicenseHelper.TrialDays > 0)
                    {
                        // With 5 days left, "[n]" becomes "5".
                        this.MessageTitle = MotionTracker.MTResources.Strings.GetString("EditingUI.TrialDays").Replace("[n]", LicenseHelper.TrialDays.ToString());
                        if (fromStart)
                            this.cancelBtn.Content = MotionTracker.MTResources.Strings.GetString("EditingUI.ContinueTrial");
                    }
                    else
                    {
                        this.MessageTitle = MTResources.Strings.GetString("EditingUI.TrialExpired");
                        if (fromStart)
                            this.cancelBtn.Content = MotionTracker.MTResources.Strings.GetString("EditingUI.Exit");
                    }
                }
                else
                {
                    this.lauchstartBtn.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.lauchstartBtn.Visibility = Visibility.Visible;
            }
        }

        public string MessageTitle { get; set; }

        public string NotAvailableText { get; set; }

        public string ActivateOrSignin { get; set; }

        public string LaunchText { get; set; }

        /// <summary>
        /// Each read of this property builds a new command that can always run. It opens the
        /// companion app on its activation page and closes without setting DialogResult, so
        /// OnClosing records false.
        /// </summary>
        public ICommand ActivateCommand { get => new DelegateCommand<object>((param) => {
            LicenseHelper.LaunchEllemexStart(" \"--ns-arguments={\\\"type\\\":\\\"open\\\", \\\"page\\\":\\\"activeProduct\\\"}\"");
            Close();
        }, (param) => { return true; }); }
        public ICommand SigninCommand { get => new DelegateCommand<object>((param) => {
            LicenseHelper.LaunchEllemexStart(" \"--ns-arguments={\\\"type\\\":\\\"open\\\", \\\"page\\\":\\\"login\\\"}\"");
            Close();
        }, (param) => { return true; }); }


        /// <summary>
        /// A close that set no result, such as from the title bar or a command, is recorded as
        /// false here.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!DialogResult.HasValue)
            {
                DialogResult = false;
            }
            base.OnClosing(e);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The dialog returns true after launching the companion app, which lets the caller tell
        /// this apart from cancel.
        /// </summary>
        private void LauchstartBtn_Click(object sender, RoutedEventArgs e)
        {
            LicenseHelper.LaunchEllemexStart();
            DialogResult = true;
            this.Close();
        }

        private void buynowBtn_Click(object sender, RoutedEventArgs e)
        {
            BuyNow();
        }

        private void UpgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            BuyNow();
        }

        /// <summary>
        /// Starts the purchase, closes this dialog with true and then shows RestartDialog modally,
        /// so the click handler returns only after that dialog is closed.
        /// </summary>
        private void BuyNow()
        {
            LicenseHelper.BuyNow();
            DialogResult = true;
            this.Close();
            var restartDlg = new RestartDialog();
            restartDlg.ShowDialog();
        }
    }
}
