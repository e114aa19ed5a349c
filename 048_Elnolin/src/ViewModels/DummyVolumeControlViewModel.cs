/*
 * Volume control that reports fixed values: a 0 to 100 range, always available and
 * mixer-controlling, while Volume and Mute only store what is set.
 */
using System.Windows;
using Elnolin.Common;
using Elnolin.Helper.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels;

[ExportViewModel("Core.DummyVolumeControlViewModel")]
public class DummyVolumeControlViewModel : DependencyObject, IVolumeControl
{
    public const string ContractName = "Core.DummyVolumeControlViewModel";

    /// <summary>
    /// Steps scale with MaxVolume: 100 / 100 gives 1 here, and 100 / 10 gives 10.
    /// </summary>
    public double SmallChange => MaxVolume / 100.0;

    public double LargeChange => MaxVolume / 10.0;

    public bool ControlsSystemMixer => true;

    public bool Mute { get; set; }

    public double Volume { get; set; }

    public double MinVolume => 0.0;

    public double MaxVolume => 100.0;

    /// <summary>
    /// Fixed at 50, not derived from Volume, so setting Volume leaves it unchanged.
    /// </summary>
    public double VolumePercentage => 50.0;

    public void ReinitializeMixers(string deviceName)
    {
    }

    public string AssociatedDeviceName => string.Empty;

    public bool IsAvailable => true;
}
