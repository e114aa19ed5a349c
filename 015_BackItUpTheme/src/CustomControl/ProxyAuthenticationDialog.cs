/*
 * Shows a proxy login window that is its own DataContext, so its XAML binds straight to the prompt
 * text, the user name and the two commands. The prompt comes from a string resource whose
 * placeholders are filled from the proxy event arguments when they are given. Login, by command or
 * by pressing Enter in the password box, records Login and closes; any other way of closing leaves
 * the preset Cancel. After the window closes the caller calls GetResult to get the button together
 * with the name and password.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using BackItUp.OnlineService;
using Microsoft.Practices.Prism.Commands;
using Utilities.Common;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// ProxyAuthenticationDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProxyAuthenticationDialog : NormalWindow, INotifyPropertyChanged
    {
        private string proxyRequired = string.Empty;
        private string username = string.Empty;
        /// <summary>
        /// 代理验证的提示信息
        /// </summary>
        public string ProxyRequired
        {
            set
            {
                proxyRequired = value;
                this.OnPropertyChanged("ProxyRequired");
            }
            get { return proxyRequired; }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string Username
        {
            set
            {
                username = value;
                this.OnPropertyChanged("Username");
            }
            get { return username; }
        }

        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand
        {
            private set;
            get;
        }

        /// <summary>
        /// 登录命令
        /// </summary>
        public ICommand LoginCommand
        {
            private set;
            get;
        }

        public enum ButtonType
        {
            Login,
            Cancel,
        }

        public struct Result
        {
            public ButtonType ButtonType;
            public string Username;
            public string Password;
        }

        /// <summary>
        /// Filled in two steps: the button when the dialog ends, then the name and password only
        /// when GetResult is called.
        /// </summary>
        private Result result;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProxyAuthenticationDialog()
        {
            InitializeComponent();
            CancelCommand = new DelegateCommand(OnClose, CanExcute);
            LoginCommand = new DelegateCommand(OnLogin, CanExcute);
            // The resource text holds the [PROXY_NAME] and [PROXY_HOST] placeholders that the
            // second constructor fills in; with no arguments they stay as they are.
            ProxyRequired = ResourceProvider.LoadString("IDS_PROXY_AUTHENTICATION_CONTENT");
            // The enum's default value is Login (0), so without this preset a window closed any
            // other way would report Login.
            result.ButtonType = ButtonType.Cancel;
            this.DataContext = this;
        }

        public ProxyAuthenticationDialog(ProxyAuthorizationRequiredEventArgs arg) : this()
        {
            if (null != arg)
            {
                string tmpProxyUsername =
                    ProxyRequired.Replace("[PROXY_NAME]", arg.ProxyName).Replace("[PROXY_HOST]", arg.ProxyUri);
                ProxyRequired = tmpProxyUsername;
            }
        }

        private void OnLogin()
        {
            result.ButtonType = ButtonType.Login;
            Close();
        }

        /// <summary>
        /// The password is read from the PasswordBox here because its Password property is not a
        /// dependency property and cannot be bound like Username.
        /// </summary>
        public Result GetResult()
        {
            result.Username = Username;
            result.Password = this.pw.Password;
            return result;
        }

        /// <summary>
        /// Enter in the password box takes the same path as the Login command.
        /// </summary>
        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OnLogin();
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removing itself between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
