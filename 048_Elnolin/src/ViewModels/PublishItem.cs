using System;
using System.Collections.Generic;
using System.ComponentModel;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// An entry of the publish list (PublishViewModel.ItemsSource): its position, the title it is published under, and
    /// the check made before it is published.
    /// </summary>
    public abstract class PublishItem : ViewModelBase
    {
        private int position;
        private string publishTitle;

        protected PublishItem(int newPosition)
        {
            position = newPosition;
        }

        public int Position
        {
            get { return position; }
            set
            {
                if (position != value)
                {
                    position = value;
                    ReportPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// The title the item is published under.
        /// </summary>
        public string PublishTitle
        {
            get { return publishTitle; }
            set
            {
                if (publishTitle != value)
                {
                    publishTitle = value;
                    ReportPropertyChanged("PublishTitle");
                }
            }
        }

        public abstract MediaKind MediaKind { get; }

        public abstract Uri Uri { get; }

        /// <summary>
        /// Whether the item can be published: none of its files is among the broken ones and it is fit for publishing.
        /// </summary>
        internal abstract bool PreemptiveCheck(IEnumerable<string> brokenFiles, out bool dialogShown, bool needShowDialog);

        /// <summary>
        /// A change of the item the entry stands for is reported as the entry's own change.
        /// </summary>
        protected virtual void WrappedItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                ReportPropertyChanged(e.PropertyName);
            }
        }
    }
}
