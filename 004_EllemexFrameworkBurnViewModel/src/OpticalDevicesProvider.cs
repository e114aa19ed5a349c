/*
 * Abstract observable list of optical devices that can create image recorders, refresh device
 * information on demand and be disposed.
 */
using System;
using System.Collections.ObjectModel;

namespace Ellemex.Framework.Burn.ViewModel
{
    public abstract class OpticalDevicesProvider : ObservableCollection<OpticalDevice>, IDisposable
    {
        public abstract OpticalDevice CreateImageRecorder(ICompilation imageComp);

        public abstract void ForceUpdateDeviceInfos();

        public abstract void Dispose();
    }
}
