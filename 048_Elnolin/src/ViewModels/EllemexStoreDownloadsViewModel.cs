using GalaSoft.MvvmLight;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The data of the Ellemex store downloads page: the serial number the user types into the
    /// add-serial-number dialog (its DataContext). Only the text is kept here; the licence engine checks it.
    /// </summary>
    public class EllemexStoreDownloadsViewModel : ObservableObject
    {
        private string serialNumber = string.Empty;

        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.Set(() => this.SerialNumber, ref this.serialNumber, value); }
        }
    }
}
