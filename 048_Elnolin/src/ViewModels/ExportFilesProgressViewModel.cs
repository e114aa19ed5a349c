/*
 * Progress view model for export copy tasks: it reads its transaction from ExportTaskManager by
 * operation type and cancels through that manager.
 */
using Elnolin.DeviceOperations;

namespace Elnolin.ViewModels
{
    internal class ExportFilesProgressViewModel : CopyTaskProgressInfoViewModel
    {        
        static ExportFilesProgressViewModel instance;

        public ExportFilesProgressViewModel()
        {
        }

        public static ExportFilesProgressViewModel Instance
        {
            get
            {
                // Created on first access to Instance; the public constructor still allows
                // separate instances.
                return instance ?? (instance = new ExportFilesProgressViewModel());
            }
        }

        public void Init()
        {
        }

        protected override DeviceTransactionBase DeviceTransaction
        {
            get
            {
                // Looks up the manager's transactions using this view model's OperationType as the
                // key.
                return ExportTaskManager.Instance.Transactions[this.OperationType];
            }
        }

        protected override void CancelTask()
        {
            ExportTaskManager.Instance.CancelTasks();
        }
    }
}
