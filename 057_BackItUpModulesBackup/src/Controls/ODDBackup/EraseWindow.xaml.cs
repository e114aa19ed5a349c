/*
 * A yes/no confirmation dialog shown before a disc erase. Its answer is held in the public Result
 * field, which starts as Cancel. The Yes and No commands set Result and close the window, and the
 * base OnClose path counts as No. On close, the full-erase checkbox state is saved as
 * ODD_IsFullErase, and the erase progress window reads that setting to choose its label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Theme.CustomControl;
using Microsoft.Practices.Prism.Commands;
using Utilities;

namespace BackItUp.Modules.Backup.Controls.ODDBackup
{
    /// <summary>
    /// Interaction logic for EraseWindow.xaml
    /// </summary>
    public partial class EraseWindow : NormalWindow
    {
        #region Member var

        /// <summary>
        /// Starts as Cancel and becomes Yes or No once the user answers.
        /// </summary>
        public Infrastructure.Models.PopupExtension.ResultCode Result;

        #endregion

        #region Command

        public System.Windows.Input.ICommand YesCommand
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand NoCommand
        {
            get;
            private set;
        }

        #endregion

        #region Constructor

        public EraseWindow()
        {
            this.Result = Infrastructure.Models.PopupExtension.ResultCode.Cancel;

            this.InitializeComponent();

            this.YesCommand = new DelegateCommand(this.OnYes, this.CanExcute);
            this.NoCommand = new DelegateCommand(this.OnNo, this.CanExcute);

            // Binding the commands in XAML resolves against the window itself.
            this.DataContext = this;
        }

        #endregion

        #region Command Handler

        private void OnYes()
        {
            this.Result = Infrastructure.Models.PopupExtension.ResultCode.Yes;
            this.Close();
        }

        private void OnNo()
        {
            this.Result = Infrastructure.Models.PopupExtension.ResultCode.No;
            this.Close();
        }

        #endregion

        #region Overrides

        protected override void OnClose()
        {
            // Dismissing through the base close path records No, replacing the initial Cancel.
            this.Result = Infrastructure.Models.PopupExtension.ResultCode.No;

            base.OnClose();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saved on every close, whatever the answer, so the checkbox choice is kept even when
            // the erase is declined.
            Utilities.AppSettings.Instance.SetSetting("ODD_IsFullErase", this.chkFullErase.IsChecked);

            base.OnClosed(e);
        }
        #endregion
    }
}
