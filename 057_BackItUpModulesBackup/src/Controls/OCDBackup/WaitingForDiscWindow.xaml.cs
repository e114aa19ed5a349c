using System.Windows.Input;
using BackItUp.Theme.CustomControl;
using BIUCore.Event;
using Microsoft.Practices.Prism.Commands;
using Utilities.Common;

namespace BackItUp.Modules.Backup.Controls.OCDBackup
{
    /// <summary>
    /// Asks for a disc while an optical-disc backup waits for one: OK once it is inserted, Cancel (or closing)
    /// to stop the job. The engine closes it when the disc is there.
    /// </summary>
    public partial class WaitingForDiscWindow : NormalWindow
    {
        /// <summary>Cancelled until OK is chosen.</summary>
        public Infrastructure.Models.PopupExtension.ResultCode Result;

        public WaitingForDiscWindow(ShowDialogEventArgs e)
        {
            Result = Infrastructure.Models.PopupExtension.ResultCode.Cancelled;
            InitializeComponent();
            textBlockMessage.Text = ResourceProvider.LoadString(e.ActionEvent == ActionEvent.WAIT_DVD_BEGIN ? "IDS_INSERT_DVD" : "IDS_INSERT_DISC");
            OKCommand = new DelegateCommand(OnOK);
            CancelCommand = new DelegateCommand(Close);
            DataContext = this;
        }

        public ICommand OKCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void OnOK()
        {
            Result = Infrastructure.Models.PopupExtension.ResultCode.OK;
            Close();
        }
    }
}
