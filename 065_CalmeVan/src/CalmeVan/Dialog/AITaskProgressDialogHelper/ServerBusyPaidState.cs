/*
 * A failed state for a busy server. Its message is built from four localized strings on three
 * lines: the busy notice, the thanks and high demand text joined by a space, and a request to try
 * again later.
 */
using CalmeVan.Resources;
using System;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public class ServerBusyPaidState : FailedState
    {
        public override Status Status
        {
            get { return Status.ServerBusyPaid; }
        }

        public ServerBusyPaidState()
        {
            Message = StringLoader.LoadString("IDS_SERVICE_IS_BUSY");
            Message += Environment.NewLine;
            Message += $"{StringLoader.LoadString("IDS_THANKS_FOR_YOUR_PATIENCE")} {StringLoader.LoadString("IDS_SERVER_IN_HIGH_DEMAND_2")}";
            Message += Environment.NewLine;
            Message += StringLoader.LoadString("IDS_TRY_AGAIN_LATER");
        }
    }
}
