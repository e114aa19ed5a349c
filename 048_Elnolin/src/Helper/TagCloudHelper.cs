using System.Collections.Generic;
using System.ComponentModel;
using Elnolin.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// What the tag cloud panel last laid out, for the views around it: the tags that fit (in the
    /// order shown), the height of one row, and whether more tags exist than fit.
    /// </summary>
    public sealed class TagCloudHelper : INotifyPropertyChanged
    {
        private static readonly TagCloudHelper instance = new TagCloudHelper();

        private double itemHeight;
        private IList<TagItemViewModel> partialTagsCollection;
        private bool isTagsOversize;

        private TagCloudHelper()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static TagCloudHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The height of one row of tags; 0 until the panel measured one.
        /// </summary>
        public double ItemHeight
        {
            get { return itemHeight; }
            set
            {
                if (itemHeight != value)
                {
                    itemHeight = value;
                    ReportPropertyChanged(nameof(ItemHeight));
                }
            }
        }

        /// <summary>
        /// The tags the panel shows.
        /// </summary>
        public IList<TagItemViewModel> PartialTagsCollection
        {
            get { return partialTagsCollection; }
            set
            {
                if (partialTagsCollection != value)
                {
                    partialTagsCollection = value;
                    ReportPropertyChanged(nameof(PartialTagsCollection));
                }
            }
        }

        /// <summary>
        /// Whether there are more tags than the panel shows.
        /// </summary>
        public bool IsTagsOversize
        {
            get { return isTagsOversize; }
            set
            {
                if (isTagsOversize != value)
                {
                    isTagsOversize = value;
                    ReportPropertyChanged(nameof(IsTagsOversize));
                }
            }
        }

        private void ReportPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
