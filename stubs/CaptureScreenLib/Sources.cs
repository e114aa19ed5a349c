// Stand-in for CaptureScreenLib's recording sources: a display, a window, a camera and an audio
// device, each named as the engine names it.
using System;
using System.ComponentModel;

namespace CaptureScreenLib
{
    public abstract class RecordingSourceBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class DisplayRecordingSource : RecordingSourceBase
    {
        public DisplayRecordingSource() { }

        public DisplayRecordingSource(string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; set; }
    }

    public class RecordableDisplay : DisplayRecordingSource
    {
        public RecordableDisplay() { }

        public RecordableDisplay(string friendlyName, string deviceName) : base(deviceName)
        {
            FriendlyName = friendlyName;
        }

        public string FriendlyName { get; set; }
    }

    public class WindowRecordingSource : RecordingSourceBase
    {
        public WindowRecordingSource(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; set; }
    }

    public class RecordableWindow : WindowRecordingSource
    {
        public RecordableWindow(string title, IntPtr handle) : base(handle)
        {
            Title = title;
        }

        public string Title { get; set; }
    }

    public class RecordableCamera : RecordingSourceBase
    {
        public RecordableCamera(string friendlyName, string deviceName, string containerID)
        {
            FriendlyName = friendlyName;
            DeviceName = deviceName;
            ContainerID = containerID;
        }

        public string FriendlyName { get; set; }
        public string DeviceName { get; set; }
        public string ContainerID { get; set; }
    }

    public class AudioDevice
    {
        public AudioDevice(string deviceName, string friendlyName, string containerID)
        {
            DeviceName = deviceName;
            FriendlyName = friendlyName;
            ContainerID = containerID;
        }

        public string DeviceName { get; set; }
        public string FriendlyName { get; set; }
        public string ContainerID { get; set; }
    }
}
