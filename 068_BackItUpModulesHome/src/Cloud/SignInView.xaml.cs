/*
 * Code-behind for a credentials form. When loaded, it puts focus on the email box if that box is
 * empty and otherwise on the password box. Enter in the password box runs the register or login
 * command, chosen by the view model's IsSignUpPage, and load and unload are forwarded to the view
 * model after the page view is tracked.
 */
using System.Windows.Controls;
using System;
using Utilities;
using BIUCore;
using BackItUp.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using BIUCore.Cloud;
using Utilities.Common;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows;
using BackItUp.Infrastructure.Navigation;
using Microsoft.Practices.Prism.Regions;
using BIUCore.Models;

namespace BackItUp.Modules.Home.Cloud
{
    /// <summary>
    /// SignInView.xaml 的交互逻辑
    /// </summary>
    [Export("SignInView")]
    public partial class SignInView : UserControl
    {
        public SignInView()
        {
            InitializeComponent();
            this.Loaded += (sender, e) =>
            {
                // An empty email box takes focus first; a prefilled one moves focus straight to
                // the password.
                if (String.IsNullOrEmpty(txtEMail.Text))
                    txtEMail.Focus();
                else
                    txtPwd.Focus();
            };
        }

        #region Imports
        [Import]
        public SignInViewModel ViewModel
        {
            get { return this.DataContext as SignInViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region Privates

        /// <summary>
        /// 实现在密码框点击 enter 按钮操作
        /// </summary>
        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Does nothing when DataContext is not a SignInViewModel. Otherwise it chooses between
            // RegisterCloudCommand and LoginCloudCommand by IsSignUpPage and executes it with no
            // parameter.
            if (e.Key == Key.Return)
            {
                SignInViewModel viewModel = this.DataContext as SignInViewModel;
                if (viewModel == null) return;
                if (viewModel.IsSignUpPage)
                    viewModel.RegisterCloudCommand.Execute(null);
                else
                    viewModel.LoginCloudCommand.Execute(null);
            }
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.SignIn);
            // ViewModel is used without a null check, so it must be imported by then.
            this.ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Unloaded(sender, e);
        }
    }

}
