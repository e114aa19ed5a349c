/*
 * Turns capture cameras into menu rows. RecordingCamera adds a title, enabled and checked state,
 * and a command. RecordingCameraTitle is the same row with IsTitle returning true.
 */
using CaptureScreenLib;
using System.Windows.Input;

namespace DorleRex.ViewModels
{
    public class RecordingCamera : RecordableCamera
    {
        /// <summary>
        /// Leaves ItemCommand null and IsEnabled false; only the copying constructor sets them.
        /// </summary>
        public RecordingCamera(string friendlyName, string deviceName, string containerID)
            : base(friendlyName, deviceName, containerID)
        {
        }

        public RecordingCamera(RecordableCamera recordingCamera)
            : base(recordingCamera.FriendlyName, recordingCamera.DeviceName, recordingCamera.ContainerID)
        {
            // Needs Application.Current.MainWindow to be a MainWindow; any other window makes the
            // cast null and the next line throws. Every camera built this way shares the same
            // SelectCameraCommand.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            ItemCommand = mainWindow.ScreenRecorderViewModel.SelectCameraCommand;
            this.IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        public string Title
        {
            get
            {
                return base.FriendlyName;
            }
        }

        public virtual bool IsTitle
        {
            get
            {
                return false;
            }
        }

        private bool isChecked;

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Raises through the inherited OnPropertyChanged only when the value changes.
                if (value != isChecked)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public ICommand ItemCommand { get; set; }
    }

    public class RecordingCameraTitle : RecordingCamera
    {
        public RecordingCameraTitle(string friendlyName, string deviceName, string containerID)
            : base(friendlyName, deviceName, containerID)
        {
        }

        public override bool IsTitle
        {
            get
            {
                return true;
            }
        }
    }
}
