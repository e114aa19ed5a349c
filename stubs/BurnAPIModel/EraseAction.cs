// Stand-in for the native engine's erase action: empties the drive's folder, reporting progress by
// files removed, and gives the disc its whole capacity back.
using System.IO;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class EraseAction : BurnAPIAction
    {
        public EraseAction(BurnContext context) : base(context)
        {
        }

        public override ActionType ActionType
        {
            get { return ActionType.Erase; }
        }

        protected override BurnError Perform()
        {
            OpticalDevice device = OnContext(() => Context.TargetDevice);
            if (device == null || OnContext(() => device.CurrentDiscInDrive) == null)
            {
                return BurnError.NoMediaInDrive;
            }
            string folder = FolderOf(device);
            var entries = Directory.Exists(folder) ? Directory.GetFileSystemEntries(folder) : new string[0];
            OnContext(() => { Context.EraseProgress = 0.0; Context.EstimatedEraseTime = (uint)entries.Length; return true; });
            for (int i = 0; i < entries.Length; i++)
            {
                if (IsAborted)
                {
                    return BurnError.Aborted;
                }
                if (Directory.Exists(entries[i]))
                {
                    Directory.Delete(entries[i], true);
                }
                else
                {
                    File.Delete(entries[i]);
                }
                double progress = (double)(i + 1) / entries.Length;
                OnContext(() => { Context.EraseProgress = progress; return true; });
            }
            OnContext(() =>
            {
                var capacity = device.CurrentDiscInDrive.Capacity;
                capacity.freeCapacity.Bytes = capacity.totalCapacity.Bytes;
                Context.EraseProgress = 1.0;
                return true;
            });
            return BurnError.NoError;
        }
    }
}
