// Stand-in for the native engine's eject action: takes the disc out of the target drive.
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class EjectAction : BurnAPIAction
    {
        public EjectAction(BurnContext context) : base(context)
        {
        }

        public override ActionType ActionType
        {
            get { return ActionType.Eject; }
        }

        protected override BurnError Perform()
        {
            return OnContext(() =>
            {
                var device = Context.TargetDevice;
                if (device == null || device.CurrentDiscInDrive == null)
                {
                    return BurnError.NoMediaInDrive;
                }
                device.CurrentDiscInDrive = null;
                device.DiscRecognitionStatus = DiscRecognitionStatus.NoDisc;
                return BurnError.NoError;
            });
        }
    }
}
