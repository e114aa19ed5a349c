/*
 * Bindable model for one file category (photo, video, music or document), holding its texts, check
 * and display state, three images and the size, count and capacity figures. Every setter except
 * Capacity raises PropertyChanged at once; Capacity is written silently and published only when
 * RefreshCapacity is called. Reset clears the figures and content text, and FormattedFileSize
 * derives display text from FileSize.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Media;
using Utilities.Common;
using Utilities.Extensions;

namespace BackItUp.Modules.Backup.Model
{
    public class CategoryInfo : NotificationObject
    {
        public enum CategoryType
        {
            Unknown,

            Photo,

            Video,

            Music,

            Document
        }

        private string name = string.Empty;
        private string description = string.Empty;
        /// <summary>
        /// New categories start shown and checked.
        /// </summary>
        private bool isDisplay = true;
        private bool isChecked = true;
        private CategoryInfo.CategoryType category;
        private string categoryContent = string.Empty;

        private ImageSource checkedImage;
        private ImageSource normalImage;
        private ImageSource hoverImage;
        private double capacity;
        private long totalFileCount;
        private long fileSize;

        /// <summary>
        /// Mirror of Name; it raises no change of its own, so bindings on Title are not told when
        /// Name changes.
        /// </summary>
        public string Title
        {
            get
            {
                return Name;
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public bool IsDisplay
        {
            get { return isDisplay; }
            set
            {
                isDisplay = value;
                RaisePropertyChanged(() => IsDisplay);
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public CategoryInfo.CategoryType Category
        {
            get { return category; }
            set
            {
                category = value;
                RaisePropertyChanged(() => Category);
            }
        }

        public ImageSource CheckedImage
        {
            get { return checkedImage; }
            set
            {
                checkedImage = value;
                RaisePropertyChanged(() => CheckedImage);
            }
        }

        public ImageSource NormalImage
        {
            get { return normalImage; }
            set
            {
                normalImage = value;
                RaisePropertyChanged(() => NormalImage);
            }
        }

        public ImageSource HoverImage
        {
            get { return hoverImage; }
            set
            {
                hoverImage = value;
                RaisePropertyChanged(() => HoverImage);
            }
        }

        /// <summary>
        /// The setter raises nothing; call RefreshCapacity after writing to push the value to
        /// bindings.
        /// </summary>
        public double Capacity
        {
            get { return capacity; }
            set
            {
                capacity = value;
            }
        }

        public string CategoryContent
        {
            get { return categoryContent; }
            set
            {
                categoryContent = value;
                RaisePropertyChanged(() => CategoryContent);
            }
        }

        public long TotalFileCount
        {
            get { return totalFileCount; }
            set
            {
                totalFileCount = value;
                RaisePropertyChanged(() => TotalFileCount);
            }
        }

        public long FileSize
        {
            get { return fileSize; }
            set
            {
                fileSize = value;
                RaisePropertyChanged(() => FileSize);
            }
        }

        /// <summary>
        /// Empty for zero bytes, otherwise FileSize formatted by the ToFileSize extension. It has
        /// no change notification, so setting FileSize does not update bindings on this property.
        /// </summary>
        public string FormattedFileSize
        {
            get
            {
                if (this.fileSize == 0)
                {
                    return string.Empty;
                }

                return this.fileSize.ToFileSize();
            }
        }

        public CategoryInfo()
        { }

        /// <summary>
        /// Resets FileSize, TotalFileCount and CategoryContent with notifications, but Capacity
        /// silently; call RefreshCapacity afterwards to show the zero.
        /// </summary>
        public void Reset()
        {
            FileSize = 0;
            TotalFileCount = 0;
            CategoryContent = string.Empty;
            Capacity = 0;
        }

        /// <summary>
        /// Publishes whatever was last written to Capacity; the other properties notify on their
        /// own.
        /// </summary>
        public void RefreshCapacity()
        {
            // In order to avoid two times binding, we only refresh capacity
            RaisePropertyChanged(() => Capacity);
        }
    }
}
