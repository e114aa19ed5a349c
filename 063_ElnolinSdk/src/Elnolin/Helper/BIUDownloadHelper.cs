/*
 * Keeps one lazily created shared instance that passes download requests for cloud items to an
 * `IBackItUpBrowsing` export and relays downloaded-file notifications to subscribers. The export
 * comes from the default composition container and is resolved only on its first use.
 * Notifications are raised on the WPF application dispatcher, so handlers run on that thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnolin.Sdk;

namespace Elnolin.Helper
{
    public class BIUDownloadHelper
    {
        private static BIUDownloadHelper instance = null;
        /// <summary>
        /// The export is created on the first `DownloadFiles` call with a non-empty sequence, not
        /// when this helper is built.
        /// </summary>
        private System.Lazy<IBackItUpBrowsing> lazyBIUViewModel = Elnolin.Sdk.CompositionHelper.Default.Container.GetExport<IBackItUpBrowsing>();

        public static BIUDownloadHelper Instance
        {
            get
            {
                if (BIUDownloadHelper.instance == null)
                    BIUDownloadHelper.instance = new BIUDownloadHelper();

                return BIUDownloadHelper.instance;
            }
        }

        public event EventHandler<NewItemsEventArgs> AddDownloadedFile;
        
        public void ReportAddDownloadedFile(NewItemsEventArgs e)
        {
            // The handler is read again inside the queued delegate, so a subscriber that detaches
            // before the dispatcher runs it is not called.
            if(AddDownloadedFile != null)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                   (Action)(() =>
                   {
                       var handler = AddDownloadedFile;
                       if (handler != null)
                           handler(this, e);
                   }));
            }
        }

        public void DownloadFiles(IEnumerable<ICloudItem> items, int category)
        {
            // An empty sequence returns before touching `lazyBIUViewModel`, so the export is never
            // resolved for it.
            if (items.Any() == true)
            {
                lazyBIUViewModel.Value.DownloadItems(items, category);               
            }
        }
    }

    public class NewItemsEventArgs : EventArgs
    {

        public NewItemsEventArgs(IEnumerable<Elnolin.Sdk.ViewModels.LibraryItemViewModel> items, IEnumerable<int> categories)
        {
            this.Items = items;
            this.Categories = categories;
        }

        public IEnumerable<Elnolin.Sdk.ViewModels.LibraryItemViewModel> Items { get; private set; }


        public IEnumerable<int> Categories { get; private set; }
    }
}
