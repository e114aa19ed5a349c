// Stand-in for the engine's progress detail: the title being copied, its share done and the
// seconds still to go.
using System.Runtime.InteropServices;
using D2DCOM;

namespace D2DCOMEngine
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ProgressDetail : IProgressDetail
    {
        internal ProgressDetail(int currentItem, float currentProgress, int estimatedDuration)
        {
            CurrentItem = currentItem;
            CurrentProgress = currentProgress;
            EstimatedDuration = estimatedDuration;
        }

        public int CurrentItem { get; private set; }

        public float CurrentProgress { get; private set; }

        public int EstimatedDuration { get; private set; }
    }
}
