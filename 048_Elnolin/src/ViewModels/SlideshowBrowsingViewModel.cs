using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The slideshows of the library ("MainViewMode.SlideshowBrowsing"; with a slideshow as ItemContext, its details,
    /// "MainViewMode.SlideshowDetails"; as the projects, "MainViewMode.ProjectBrowsing", where a content view mode may
    /// be shown instead, its view model active, until the next visit). The slideshows are read when the view is first
    /// shown (or a slideshow is added); SlideshowsLoaded reports them read.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.SlideshowBrowsing")]
    [ExportViewModel("MainViewMode.SlideshowDetails")]
    [ExportViewModel("MainViewMode.ProjectBrowsing")]
    public class SlideshowBrowsingViewModel : MainViewModelBase, IViewModeSelectorExtension
    {
        private readonly ObservableCollection<SlideshowViewModel> slideshows = new ObservableCollection<SlideshowViewModel>();
        private bool isLoadStarted;

        public event EventHandler SlideshowsLoaded;

        public event EventHandler<EventArgs> ExtensionSelectorChanged;

        public ObservableCollection<SlideshowViewModel> Slideshows
        {
            get { return slideshows; }
        }

        public IEnumerable<IViewModeSelector> ExtensionSelector
        {
            get { return Enumerable.Empty<IViewModeSelector>(); }
        }

        protected override string ContentType
        {
            get { return "ContentType.Slideshow"; }
        }

        /// <summary>
        /// Adds a slideshow made in the hub to the library and to the list.
        /// </summary>
        public void AddSlideshow(SlideshowViewModel slideshow)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException(nameof(slideshow));
            }

            LoadSlideshows();
            slideshow.AddToLibrary();
            if (!slideshows.Contains(slideshow))
            {
                slideshows.Add(slideshow);
            }
        }

        /// <summary>
        /// "New slideshow", or "New slideshow NN" with the first number no slideshow of the library uses.
        /// </summary>
        public string GenerateNewSlideshowName()
        {
            var prefix = Strings.IDS_NEW_SLIDESHOW;
            var names = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => mediaLibrary.Entities.Slideshow.Select(slideshow => slideshow.Name).ToList(),
                System.Windows.Threading.DispatcherPriority.Normal);
            if (!names.Contains(prefix, StringComparer.CurrentCultureIgnoreCase))
            {
                return prefix;
            }

            string name;
            int number = 0;
            do
            {
                name = string.Format(CultureInfo.CurrentCulture, "{0} {1:00}", prefix, ++number);
            }
            while (names.Contains(name, StringComparer.CurrentCultureIgnoreCase));

            return name;
        }

        public void Refresh()
        {
            ExtensionSelectorChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            ContentViewMode = null;
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            ContentHostViewModel.HideContent(this);
        }

        protected override void OnContentViewModeChanged()
        {
            base.OnContentViewModeChanged();
            if (IsActive)
            {
                ContentHostViewModel.ShowContent(this);
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            LoadSlideshows();
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            base.OnFilesChanged(sender, e);
            foreach (var slideshow in slideshows)
            {
                slideshow.OnFilesChanged(e);
            }
        }

        /// <summary>
        /// Reads the library's slideshows (not its photo books) with their slides, once.
        /// </summary>
        private void LoadSlideshows()
        {
            if (isLoadStarted)
            {
                return;
            }

            isLoadStarted = true;
            var loaded = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                short slideshowKind = (short)SlideshowKind.Slideshow;
                return mediaLibrary.Entities.Slideshow
                    .Where(slideshow => slideshow.Kind == slideshowKind)
                    .ToList()
                    .Select(slideshow => new SlideshowViewModel(SlideshowViewModel.QueryItems(mediaLibrary, slideshow), slideshow))
                    .ToList();
            }, System.Windows.Threading.DispatcherPriority.Normal);

            foreach (var slideshow in loaded)
            {
                slideshows.Add(slideshow);
            }

            SlideshowsLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
