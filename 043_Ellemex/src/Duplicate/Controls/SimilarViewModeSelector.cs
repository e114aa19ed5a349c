/*
 * Describes the tabs shown by the header bars. Each selector supplies a title, an icon, a string
 * key used as ViewMode, and enabled and visible state with change notification.
 * SimilarViewModeSelector holds the shared state and notification; the other classes override
 * Title and ViewMode, and the Exact ones also the icon. Titles append Count in parentheses, except
 * that the similar-images and exact selectors omit it while the current view is the summary view.
 * The head bars match these ViewMode strings with Equals and compare against "Similar".
 */
using System;
using System.Windows;
using System.Windows.Media;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Views;
using Ellemex.MediaLibrary;

namespace Ellemex.Duplicate.Controls
{
    public class SimilarViewModeSelector : IViewModeSelector, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These defaults make a new selector enabled, visible and showing its text.
        /// </summary>
        private int count;
        private bool isShowText = true;
        private bool isEnabled = true;

        /// <summary>
        /// Derived from IsEnabled: Visible when enabled, Collapsed otherwise. The IsEnabled setter
        /// raises IsShow with it.
        /// </summary>
        public virtual System.Windows.Visibility IsShow
        {
            get
            {
                if (this.IsEnabled)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Asks the locator for the current view on every read. Outside the summary view, a Count
        /// of 12 gives the similar-images string followed by " (12)". Title is raised only when
        /// Count changes, not when the view changes.
        /// </summary>
        public virtual string Title
        {
            get
            {
                var current = Ellemex.Duplicate.Locator.GetCurrentView() as IViewCommon;
                if (current != null
                    && current.CurrentViewType == ViewType.SummaryView)
                {
                    return Strings.IDS_SIMILAR_IMAGES;
                }

                return Strings.IDS_SIMILAR_IMAGES + " (" + Count + ")";
            }
        }

        /// <summary>
        /// Raises IsShowText only when the value really changes.
        /// </summary>
        public virtual bool IsShowText 
        { 
            get { return this.isShowText; }
            set
            {
                if (this.isShowText != value)
                {
                    this.isShowText = value;
                    this.ReportPropertyChanged("IsShowText");
                }
            }
        }
        /// <summary>
        /// Builds a new ImageSource from the pack resource on every read.
        /// </summary>
        public virtual ImageSource Image
        {
            get
            {
                return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/Duplicate;component/Resources/Icons/icon_similar.png"), false);
            }
        }

        /// <summary>
        /// This is the key the head bars match against their ViewMode; HeadBarControl also compares
        /// it with the literal "Similar".
        /// </summary>
        public virtual object ViewMode
        {
            get
            {
                return "Similar";
            }
        }

        /// <summary>
        /// Always null, so HeadBarControl's ItemContext match succeeds only while its own
        /// ItemContext is null.
        /// </summary>
        public object ItemContext
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The setter raises IsEnabled and IsShow on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
                this.ReportPropertyChanged("IsEnabled");
                this.ReportPropertyChanged("IsShow");
            }
        }

        /// <summary>
        /// Only a real change raises Count and Title, so the count in the title follows it.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                if (count != value)
                {
                    count = value;
                    this.ReportPropertyChanged("Count");
                    this.ReportPropertyChanged("Title");
                }
            }
        }

        protected void ReportPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Writes the field directly and raises only IsEnabled, so IsShow bindings are not
        /// refreshed by this path; the head bars call it when IsOperating changes.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            this.isEnabled = isEnabled;
            this.ReportPropertyChanged("IsEnabled");
        }
    }

    /// <summary>
    /// Location tab: its title always includes the count, with no summary-view check, and it
    /// inherits the similar icon.
    /// </summary>
    public class SimilarLocationViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_PLACES + " (" + Count + ")";
            }
        }

        public override object ViewMode
        {
            get
            {
                return "Similar.Location";
            }
        }
    }

    /// <summary>
    /// Motive tab: the count is always shown and the icon is inherited.
    /// </summary>
    public class SimilarMotiveViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_MOTIVE + " (" + Count + ")";
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Similar.Motive";
            }
        }
    }

    /// <summary>
    /// Formats tab: the count is always shown and the icon is inherited.
    /// </summary>
    public class SimilarFormatsViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_FORMATS + " (" + Count + ")";
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Similar.Formats";
            }
        }
    }

    /// <summary>
    /// Exact-images tab: follows the base title rule with the duplicate-images string and has its
    /// own icon and the "Exact.Exact" key; HeadBarControl always lists it.
    /// </summary>
    public class ExactViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                var current = Ellemex.Duplicate.Locator.GetCurrentView() as IViewCommon;
                if (current != null
                    && current.CurrentViewType == ViewType.SummaryView)
                {
                    return Strings.IDS_DUPLICATE_IMAGES;
                }

                return Strings.IDS_DUPLICATE_IMAGES + " (" + Count + ")";
            }
        }

        public override ImageSource Image
        {
            get
            {
                return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/Duplicate;component/Resources/Icons/icon_image.png"), false);
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Exact.Exact";
            }
        }
    }

    /// <summary>
    /// Video tab with its own icon; HeadBarControl adds it only on a 64-bit OS.
    /// </summary>
    public class ExactVideoViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                var current = Ellemex.Duplicate.Locator.GetCurrentView() as IViewCommon;
                if (current != null
                    && current.CurrentViewType == ViewType.SummaryView)
                {
                    return Strings.IDS_DUPLICATE_VIDEOS;
                }

                return Strings.IDS_DUPLICATE_VIDEOS + " (" + Count + ")";
            }
        }

        public override ImageSource Image
        {
            get
            {
                return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/Duplicate;component/Resources/Icons/icon_video.png"), false);
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Exact.Video";
            }
        }
    }

    /// <summary>
    /// Audio tab with its own icon, added together with the video tab on a 64-bit OS.
    /// </summary>
    public class ExactAudioViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                var current = Ellemex.Duplicate.Locator.GetCurrentView() as IViewCommon;
                if (current != null
                    && current.CurrentViewType == ViewType.SummaryView)
                {
                    return Strings.IDS_DUPLICATE_AUDIOS;
                }

                return Strings.IDS_DUPLICATE_AUDIOS + " (" + Count + ")";
            }
        }

        public override ImageSource Image
        {
            get
            {
                return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/Duplicate;component/Resources/Icons/icon_audio.png"), false);
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Exact.Audio";
            }
        }        
    }

    /// <summary>
    /// Resized tab: the count is always shown and the icon is inherited.
    /// </summary>
    public class SimilarResizedViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_RESIZED + " (" + Count + ")";
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Similar.Resized";
            }
        }
    }

    /// <summary>
    /// Series-image tab: the count is always shown and the icon is inherited.
    /// </summary>
    public class SimilarSeriesImageViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_SERIES_IMAGES + " (" + Count + ")";
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Similar.SeriesImage";
            }
        }
    }

    /// <summary>
    /// Other tab: the count is always shown and the icon is inherited.
    /// </summary>
    public class SimilarOtherViewModeSelector : SimilarViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_OTHER + " (" + Count + ")";
            }
        }
        public override object ViewMode
        {
            get
            {
                return "Similar.Other";
            }
        }
    }
}
