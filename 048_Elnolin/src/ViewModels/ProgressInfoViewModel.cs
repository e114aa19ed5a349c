/*
 * Holds the progress entries currently on display and is exported under both the
 * IProgressInfoViewModel type and its named view-model contract. Add skips any entry already
 * present, so each entry appears at most once; Remove drops it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    [Export(typeof(IProgressInfoViewModel))]
    [ExportViewModel(ContractName)]
    public class ProgressInfoViewModel : ViewModelBase, IProgressInfoViewModel
    {
        public const string ContractName = "Core.ProgressInfoViewModel";

        private readonly ObservableCollection<IProgressInfo> progressInfoCollection =
            new ObservableCollection<IProgressInfo>();

        /// <summary>
        /// Exposed only as IEnumerable, so callers get no add or remove methods, while bindings
        /// still receive change notifications from the underlying observable collection.
        /// </summary>
        public IEnumerable<IProgressInfo> ProgressInfoCollection
        {
            get { return progressInfoCollection; }
        }

        public void Add(IProgressInfo info)
        {
            // Contains compares by Equals, so an entry equal to an existing one is ignored.
            if (!progressInfoCollection.Contains(info))
            {
                progressInfoCollection.Add(info);
            }
        }

        public void Remove(IProgressInfo info)
        {
            // Removing an entry that is not present does nothing.
            progressInfoCollection.Remove(info);
        }
    }
}
