/*
 * A yes/no dialog that reports its outcome through the public Result field, which starts as
 * Cancel. The Yes and No commands each set Result and close the window. The overridden base
 * OnClose path records No. When the window has closed, two application settings are saved: the
 * state of the ignore checkbox, and whether the answer was Yes. A caller reads Result after the
 * window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Models;
using BackItUp.Theme.CustomControl;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace BackItUp.Modules.Backup.Controls.ODDBackup
{
    /// <summary>
    /// Interaction logic for DiscWarningWindow.xaml
    /// </summary>
    public partial class DiscWarningWindow : NormalWindow
    {
        #region Member var

        /// <summary>
        /// Starts as Cancel in the constructor and is replaced by Yes or No depending on how the
        /// window is dismissed.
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

        public DiscWarningWindow()
        {
            // Set before InitializeComponent so Result already holds a value if the window never
            // receives an answer.
            this.Result = Infrastructure.Models.PopupExtension.ResultCode.Cancel;

            this.InitializeComponent();

            this.YesCommand = new DelegateCommand(this.OnYes, CanExcute);
            this.NoCommand = new DelegateCommand(this.OnNo, CanExcute);

            // Pointing DataContext at the window itself lets the XAML bind YesCommand and
            // NoCommand by name.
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
            // The base close path counts as a No answer, overwriting the initial Cancel before the
            // base logic runs.
            this.Result = Infrastructure.Models.PopupExtension.ResultCode.No;

            base.OnClose();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The checkbox's nullable IsChecked is saved as it stands, whichever button closed the
            // window.
            Utilities.AppSettings.Instance.SetSetting("ODD_IsIgnoreDiscExistWarning", this.chkIgnoreThis.IsChecked);

            // Stores true only for a Yes result, so both No and Cancel store false.
            Utilities.AppSettings.Instance.SetSetting("ODD_AlwaysUseSelectedDisc", this.Result == Infrastructure.Models.PopupExtension.ResultCode.Yes);

            base.OnClosed(e);
        }
        #endregion
    }
}
