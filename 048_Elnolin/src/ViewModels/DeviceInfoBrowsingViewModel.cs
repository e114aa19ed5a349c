using System.ComponentModel.Composition;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The device information page ("Moveit.DeviceInfoBrowsing", the Info entry of a device's view selector):
    /// the name the user gives the device in the page's text box. Nothing in the hub says what the page's
    /// delete button removes, so its command stays disabled.
    /// </summary>
    [Export]
    [ExportViewModel("Moveit.DeviceInfoBrowsing")]
    public class DeviceInfoBrowsingViewModel : MainViewModelBase
    {
        private string deviceName;

        public string DeviceName
        {
            get { return this.deviceName; }
            set
            {
                if (this.deviceName != value)
                {
                    this.deviceName = value;
                    this.ReportPropertyChanged("DeviceName");
                }
            }
        }

        public ICommand DeleteCommand
        {
            get { return NullCommand.Default; }
        }
    }
}
