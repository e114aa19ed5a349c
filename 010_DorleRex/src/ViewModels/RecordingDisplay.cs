/*
 * Turns capture displays into menu rows with a title, enabled and checked state, and a command.
 * RecordingDisplayTitle is a row whose IsTitle is true and whose Title comes from a localized
 * resource string.
 */
using CaptureScreenLib;
using DorleRex.Resources;
using System.Windows.Input;

namespace DorleRex.ViewModels
{
    public class RecordingDisplay : RecordableDisplay
    {
        public RecordingDisplay() : base()
        {
        }

        public RecordingDisplay(string friendlyName, string deviceName) : base(friendlyName, deviceName)
        {
        }

        /// <summary>
        /// Takes StartFullScreenCommand from the current main window, which must be a MainWindow or
        /// the cast yields null and this line throws; the other constructors leave ItemCommand null
        /// and IsEnabled false.
        /// </summary>
        public RecordingDisplay(RecordableDisplay disp) : base(disp.FriendlyName, disp.DeviceName)
        {
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            this.ItemCommand = mainWindow.ScreenRecorderViewModel.StartFullScreenCommand;
            this.IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        public virtual string Title { get; set; }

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
                // Notifies through the inherited OnPropertyChanged only when the value changes.
                if (value != isChecked)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public ICommand ItemCommand { get; set; }
    }

    public class RecordingDisplayTitle : RecordingDisplay
    {
        public RecordingDisplayTitle() : base()
        { }

        public override bool IsTitle
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only the getter is overridden, so a value stored through the inherited setter is never
        /// returned.
        /// </summary>
        public override string Title
        {
            get
            {
                return Strings.IDS_SELECT_SCREEN_TO_START;
            }
        }
    }
}
