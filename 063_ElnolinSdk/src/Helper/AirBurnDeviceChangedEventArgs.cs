/*
 * Carries a device change: OldDevice null means a device appeared, NewDevice null means it left,
 * and Storage accompanies volume updates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;

namespace Elnolin.Sdk.Helper
{
    public class AirBurnDeviceChangedEventArgs
        : EventArgs
    {
        public AirBurnDevice OldDevice { get; set; }
        public AirBurnDevice NewDevice { get; set; }
        public Storage Storage { get; set; }
    }
}
