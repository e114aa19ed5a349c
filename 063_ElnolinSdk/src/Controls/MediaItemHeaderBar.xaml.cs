/*
 * A header bar control that lists view-mode selectors, follows the view model behind the current
 * selection and fits its right-hand controls to the width it has. Selectors come from three
 * sources, which UpdateViewModeSelectors merges: the XAML content collection, an optional
 * extension resolved by OuterViewMode, and a static import helper shared by every instance. The
 * ViewModeSelectors setter filters the merged list and picks the current selector. Changing
 * ViewMode or ItemContext, or picking a list item, runs OnViewModeChanged, which looks up the
 * matching view model, copies its zoom and display-mode flags into dependency properties and
 * follows its PropertyChanged events. Each size change of the bar or either panel recomputes the
 * free width, sets the zoom slider width and collapses or restores the positon3 to positon7
 * elements. Loaded wires the outside subscriptions and Unloaded removes them, so they last only
 * while the control is in a tree.
 */
namespace Elnolin.Sdk.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Ellemex.Library.Extensions;
    using Elnolin.Sdk.Composition;
    using Elnolin.Sdk.Helper;
    using ViewModels;

    [ContentProperty("ExplicitViewModeSelectors")]
    public partial class MediaItemHeaderBar : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so one helper and its ExportedViewModeSelectorChanged event serve every header
        /// bar; each instance subscribes in Loaded and unsubscribes in Unloaded.
        /// </summary>
        private static ImportViewModeSelectorHelper importSelectorHelper = new ImportViewModeSelectorHelper();

        /// <summary>
        /// Array snapshot of the selectors the import helper returned for OuterViewMode. The change
        /// handler compares new results against it with SequenceEqual and skips the rebuild when
        /// nothing differs. It stays null until the first Loaded.
        /// </summary>
        private IEnumerable<IViewModeSelector> exportedViewModeSelectors;

        /// <summary>
        /// Defaults to Tile. Its change callback pushes the new value into the tracked content view
        /// model, the reverse direction of viewModel_PropertyChanged. WPF runs the callback only on
        /// a real change, so copying an equal value back does not start another round.
        /// </summary>
        public static readonly DependencyProperty MediaItemDisplayModeProperty = DependencyProperty.Register("MediaItemDisplayMode", typeof(MediaItemDisplayMode), typeof(MediaItemHeaderBar), new PropertyMetadata(MediaItemDisplayMode.Tile, (sender, e) => ((MediaItemHeaderBar)sender).OnMediaItemDisplayModeChanged()));

        /// <summary>
        /// Starts false and is overwritten from the content view model in OnViewModeChanged, or
        /// reset to false when the resolved view model is not an IBrowsingExtension.
        /// </summary>
        public static readonly DependencyProperty CanChangeMediaItemDisplayModeProperty = DependencyProperty.Register("CanChangeMediaItemDisplayMode", typeof(bool), typeof(MediaItemHeaderBar), new PropertyMetadata(false));

        /// <summary>
        /// Also gates SetRightControlWidth: a collapsed positon6 comes back only while this is
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsMediaItemDisplayModesSelectorVisibleProperty = DependencyProperty.Register("IsMediaItemDisplayModesSelectorVisible", typeof(bool), typeof(MediaItemHeaderBar), new PropertyMetadata(false));

        /// <summary>
        /// Filled from XAML child content through the ContentProperty attribute. It is read only
        /// when UpdateViewModeSelectors runs, and Collection&lt;T&gt; raises no change events, so
        /// later edits appear only at the next rebuild.
        /// </summary>
        private Collection<IViewModeSelector> explicitViewModeSelectors = new Collection<IViewModeSelector>();

        /// <summary>
        /// Backing list for ViewModeSelectors. After a non-empty assignment it is a new List
        /// holding only the enabled selectors, not the array that was passed in.
        /// </summary>
        private IList<IViewModeSelector> viewModeSelectors;

        /// <summary>
        /// Enclosing UserControl found at Loaded. Its PreviewMouseWheel drives Ctrl+wheel zoom, and
        /// it is cleared at Unloaded.
        /// </summary>
        private UserControl ownerView;

        /// <summary>
        /// The view model whose PropertyChanged this bar follows. Only IBrowsingExtension view
        /// models are stored here, so the cast in OnMediaItemDisplayModeChanged never yields null.
        /// </summary>
        private ViewModelBase contentViewMode;

        /// <summary>
        /// Last known widths of the five position elements, keyed by the POS strings.
        /// SaveControlWidth adds all five keys before SetRightControlWidth reads them, so those
        /// indexer lookups do not miss.
        /// </summary>
        private Dictionary<string, double> controlDic = new Dictionary<string, double>();

        /// <summary>
        /// Optional extension resolved at Loaded by OuterViewMode. Its ExtensionSelector items go
        /// after the explicit selectors, and its ExtensionSelectorChanged event triggers a rebuild.
        /// </summary>
        private IViewModeSelectorExtension viewModeSelectorExtension;

        /// <summary>
        /// Keys into controlDic for the widths of the positon7 to positon3 elements.
        /// </summary>
        private string POS7 = "position7";

        private string POS6 = "position6";

        private string POS5 = "position5";

        private string POS4 = "position4";

        private string POS3 = "position3";

        /// <summary>
        /// changeCount and returnCount make SetRightControlWidth skip the two calls that follow a
        /// collapse. A collapse sets changeCount to 1. The next call resets it and sets returnCount
        /// to 1, the call after that resets returnCount, and the third call does real work again.
        /// </summary>
        private int changeCount = 0;

        private int returnCount = 0;

        /// <summary>
        /// Size and DataContext handlers are attached here so they work before the first Loaded.
        /// Loaded detaches them before reattaching, so they are never doubled; the Loaded and
        /// Unloaded handlers stay attached for the control's lifetime.
        /// </summary>
        public MediaItemHeaderBar()
        {
            this.InitializeComponent();

            this.Loaded += this.self_Loaded;
            this.Unloaded += this.self_Unloaded;

            this.DataContextChanged += this.self_DataContextChanged;

            this.SizeChanged += this.self_SizeChanged;
        }

        /// <summary>
        /// Reacts only when an IBrowsingExtension is gained or lost. OnViewModeChanged falls back
        /// to the DataContext when ViewMode is null, so this keeps the tracked view model in step
        /// with a new DataContext.
        /// </summary>
        private void self_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IBrowsingExtension || e.OldValue is IBrowsingExtension)
            {
                this.OnViewModeChanged(this.ViewMode);
            }
        }

        /// <summary>
        /// Restores everything Unloaded removed, so a control that is unloaded and loaded again
        /// keeps working. The -= before each += prevents a second subscription on the first load,
        /// when the constructor has already attached those two handlers.
        /// </summary>
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= this.self_SizeChanged;
            this.SizeChanged += this.self_SizeChanged;
            this.DataContextChanged -= this.self_DataContextChanged;
            this.DataContextChanged += this.self_DataContextChanged;

            this.ownerView = this.Parent.TryFindAncestor<UserControl>();

            if (this.ownerView != null)
            {
                this.ownerView.PreviewMouseWheel += this.ownerView_PreviewMouseWheel;
            }

            // OuterViewMode is the contract name for the extension lookup. The extension is
            // resolved only here, so changing OuterViewMode after Loaded does not replace it.
            if (OuterViewMode != null)
            {
                viewModeSelectorExtension = CompositionHelper.Default.Container.GetExportedValueOrDefault<IViewModeSelectorExtension>(OuterViewMode);

                if (viewModeSelectorExtension != null)
                {
                    viewModeSelectorExtension.ExtensionSelectorChanged += viewModeSelectorExtension_ExtensionSelectorChanged;
                }
            }

            // ToArray takes a fixed snapshot for the later SequenceEqual comparison.
            exportedViewModeSelectors = importSelectorHelper.GetViewModeSelectors(OuterViewMode).ToArray();

            importSelectorHelper.ExportedViewModeSelectorChanged += importSelectorHelper_ExportedViewModeSelectorChanged;
            // Runs after the extension and the exported selectors are in place, because
            // UpdateViewModeSelectors reads both fields.
            this.UpdateViewModeSelectors();

            // The panels' widths feed the free-width calculation, so their size changes trigger a
            // relayout just as the bar's own do.
            this.rightPanel.SizeChanged += this.rightPanel_SizeChanged;
            this.leftPanel.SizeChanged += this.leftPanel_SizeChanged;

            // The library view models are fetched by contract name. The as-cast gives null for
            // anything that is not a MainViewModelBase, and then no handler is attached.
            var imageLibraryViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
            if (imageLibraryViewModel != null)
                imageLibraryViewModel.PropertyChanged += MainViewMode_PropertyChanged;

            var videoLibraryViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.VideoLibrary") as MainViewModelBase;
            if (videoLibraryViewModel != null)
                videoLibraryViewModel.PropertyChanged += MainViewMode_PropertyChanged;
        }

        /// <summary>
        /// An IsFolderBrowsing change on either library view model rebuilds the selector list;
        /// other property names are ignored.
        /// </summary>
        private void MainViewMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainViewModelBase.IsFolderBrowsing))
            {
                this.UpdateViewModeSelectors();
            }
        }

        /// <summary>
        /// Undoes every subscription made in Loaded, including those on the shared static helper
        /// and on the container's view models, which would otherwise keep holding this control. The
        /// tracked content view model is released too, so OnViewModeChanged starts fresh after a
        /// reload.
        /// </summary>
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= this.self_SizeChanged;
            this.rightPanel.SizeChanged -= this.rightPanel_SizeChanged;
            this.leftPanel.SizeChanged -= this.leftPanel_SizeChanged;
            this.DataContextChanged -= this.self_DataContextChanged;

            importSelectorHelper.ExportedViewModeSelectorChanged -= importSelectorHelper_ExportedViewModeSelectorChanged;

            if (viewModeSelectorExtension != null)
            {
                viewModeSelectorExtension.ExtensionSelectorChanged -= viewModeSelectorExtension_ExtensionSelectorChanged;
            }

            if (this.ownerView != null)
            {
                this.ownerView.PreviewMouseWheel -= this.ownerView_PreviewMouseWheel;
                this.ownerView = null;
            }

            if (this.contentViewMode != null)
            {
                this.contentViewMode.PropertyChanged -= this.viewModel_PropertyChanged;
                this.contentViewMode = null;
            }

            var imageLibraryViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
            if (imageLibraryViewModel != null)
                imageLibraryViewModel.PropertyChanged -= MainViewMode_PropertyChanged;

            var videoLibraryViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.VideoLibrary") as MainViewModelBase;
            if (videoLibraryViewModel != null)
                videoLibraryViewModel.PropertyChanged -= MainViewMode_PropertyChanged;
        }

        /// <summary>
        /// All three size handlers lead to SetControlVisible, since a change in the bar or in
        /// either panel alters the free width.
        /// </summary>
        private void self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetControlVisible();
        }

        private void leftPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetControlVisible();
        }

        private void rightPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetControlVisible();
        }

        private void viewModeSelectorExtension_ExtensionSelectorChanged(object sender, EventArgs e)
        {
            this.UpdateViewModeSelectors();
        }

        /// <summary>
        /// Asks the shared helper again for this bar's OuterViewMode. A null result, or the same
        /// sequence as the stored snapshot, changes nothing; this matters because every loaded
        /// header bar receives the event.
        /// </summary>
        private void importSelectorHelper_ExportedViewModeSelectorChanged(object sender, EventArgs e)
        {
            IEnumerable<IViewModeSelector> selectorsFromExport = importSelectorHelper.GetViewModeSelectors(OuterViewMode);

            if (selectorsFromExport == null || exportedViewModeSelectors.SequenceEqual(selectorsFromExport))
            {
                return;
            }

            exportedViewModeSelectors = selectorsFromExport.ToArray();
            this.UpdateViewModeSelectors();
        }

        /// <summary>
        /// Read-only reference, so XAML and callers add into the existing collection rather than
        /// replacing it.
        /// </summary>
        public Collection<IViewModeSelector> ExplicitViewModeSelectors
        {
            get { return this.explicitViewModeSelectors; }
        }

        public MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return (MediaItemDisplayMode)this.GetValue(MediaItemDisplayModeProperty);
            }

            set
            {
                this.SetValue(MediaItemDisplayModeProperty, value);
            }
        }

        public bool CanChangeMediaItemDisplayMode
        {
            get
            {
                return (bool)this.GetValue(CanChangeMediaItemDisplayModeProperty);
            }

            set
            {
                this.SetValue(CanChangeMediaItemDisplayModeProperty, value);
            }
        }

        public bool IsMediaItemDisplayModesSelectorVisible
        {
            get
            {
                return (bool)this.GetValue(IsMediaItemDisplayModesSelectorVisibleProperty);
            }

            set
            {
                this.SetValue(IsMediaItemDisplayModesSelectorVisibleProperty, value);
            }
        }

        /// <summary>
        /// Mirrors single property changes of the content view model into the bar's dependency
        /// properties; CanZoom maps to IsZoomEnabled. Senders that are not IBrowsingExtension and
        /// property names not listed have no effect.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = sender as IBrowsingExtension;
            if (viewModel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "CanZoom":
                    this.IsZoomEnabled = viewModel.CanZoom;
                    break;
                case "IsZoomVisible":
                    this.IsZoomVisible = viewModel.IsZoomVisible;
                    break;
                case "CanChangeMediaItemDisplayMode":
                    this.CanChangeMediaItemDisplayMode = viewModel.CanChangeMediaItemDisplayMode;
                    break;

                case "IsMediaItemDisplayModesSelectorVisible":
                    this.IsMediaItemDisplayModesSelectorVisible = viewModel.IsMediaItemDisplayModesSelectorVisible;
                    break;
                case "MediaItemDisplayMode":
                    this.MediaItemDisplayMode = viewModel.MediaItemDisplayMode;
                    break;
            }
        }

        /// <summary>
        /// Writes the bar's display mode back to the content view model, whether the change came
        /// from a binding, from OnViewModeChanged or from viewModel_PropertyChanged. With no
        /// tracked view model the value stays only on the bar.
        /// </summary>
        private void OnMediaItemDisplayModeChanged()
        {
            if (this.contentViewMode != null)
            {
                ((contentViewMode as IBrowsingExtension)).MediaItemDisplayMode = MediaItemDisplayMode;
            }
        }

        /// <summary>
        /// Ctrl plus wheel anywhere over the owner view moves the zoom slider, but only while zoom
        /// is both enabled and visible. The preview event reaches the owner before its children,
        /// and setting Handled keeps the children from acting on that wheel turn.
        /// </summary>
        private void ownerView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0
                && this.IsZoomEnabled
                && this.IsZoomVisible)
            {
                // The step is 6 times the slider range divided by the wheel delta, so its sign
                // follows the wheel direction and a larger delta gives a smaller step. With
                // Minimum 0, Maximum 100 and Delta 120 the step is 600/120 = 5; Delta -120 gives
                // -5, and Delta 240 gives 2.5.
                var allStep = (thumbnailZoomSlider.Maximum - thumbnailZoomSlider.Minimum);
                double detalValue = e.Delta;
                // A zero delta becomes 1, so the division cannot divide by zero; the step is then
                // six whole ranges and is cut back by the clamp.
                if (System.Math.Abs(detalValue) < 1) { detalValue = 1; }
                detalValue = 6 * allStep / detalValue;

                // Clamped to the slider's range, so from value 98 a step of 5 gives 100, not 103.
                thumbnailZoomSlider.Value = System.Math.Min(
                    System.Math.Max((thumbnailZoomSlider.Value + detalValue),
                        thumbnailZoomSlider.Minimum),
                    thumbnailZoomSlider.Maximum);
                e.Handled = true;
            }
        }

        public bool IsZoomEnabled
        {
            get
            {
                return (bool)this.GetValue(IsZoomEnabledProperty);
            }

            set
            {
                this.SetValue(IsZoomEnabledProperty, value);
            }
        }

        public bool IsZoomVisible
        {
            get
            {
                return (bool)this.GetValue(IsZoomVisibleProperty);
            }

            set
            {
                this.SetValue(IsZoomVisibleProperty, value);
            }
        }

        public double ZoomSliderWidth
        {
            get
            {
                return (double)this.GetValue(ZoomSliderWidthProperty);
            }

            set
            {
                this.SetValue(ZoomSliderWidthProperty, value);
            }
        }

        /// <summary>
        /// Both zoom flags default to true until OnViewModeChanged sets them from a view model or
        /// clears them. Together they gate the Ctrl+wheel handler.
        /// </summary>
        public static readonly DependencyProperty IsZoomEnabledProperty =
            DependencyProperty.Register("IsZoomEnabled", typeof(bool), typeof(MediaItemHeaderBar), new PropertyMetadata(true));

        public static readonly DependencyProperty IsZoomVisibleProperty =
            DependencyProperty.Register("IsZoomVisible", typeof(bool), typeof(MediaItemHeaderBar), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to 156, the widest step AdjustZoomSliderWidth picks; every size change rewrites
        /// it.
        /// </summary>
        public static readonly DependencyProperty ZoomSliderWidthProperty =
            DependencyProperty.Register("ZoomSliderWidth", typeof(double), typeof(MediaItemHeaderBar), new PropertyMetadata(156.0));


        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// A non-null Title makes Title_Changed empty ViewModeSelectors, which also clears ViewMode
        /// and ItemContext. Setting Title back to null rebuilds the list.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MediaItemHeaderBar), new UIPropertyMetadata(null, (sender, e) => ((MediaItemHeaderBar)sender).Title_Changed()));

        private void Title_Changed()
        {
            this.UpdateViewModeSelectors();
        }

        public FrameworkElement CustomContent
        {
            get { return (FrameworkElement)GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }

        public static readonly DependencyProperty CustomContentProperty =
            DependencyProperty.Register("CustomContent", typeof(FrameworkElement), typeof(MediaItemHeaderBar));

        public FrameworkElement CustomCenterContent
        {
            get { return (FrameworkElement)GetValue(CustomCenterContentProperty); }
            set { SetValue(CustomCenterContentProperty, value); }
        }

        public static readonly DependencyProperty CustomCenterContentProperty =
            DependencyProperty.Register("CustomCenterContent", typeof(FrameworkElement), typeof(MediaItemHeaderBar));

        public FrameworkElement CustomTitleContent
        {
            get { return (FrameworkElement)GetValue(CustomTitleContentProperty); }
            set { SetValue(CustomTitleContentProperty, value); }
        }

        public static readonly DependencyProperty CustomTitleContentProperty =
            DependencyProperty.Register("CustomTitleContent", typeof(FrameworkElement), typeof(MediaItemHeaderBar));

        /// <summary>
        /// Only right positions 7 and 4 take injected controls. SetCustomControls nulls both and
        /// refills them on every OnViewModeChanged.
        /// </summary>
        public FrameworkElement CustomControlRight7
        {
            get { return (FrameworkElement)GetValue(CustomControlRight7Property); }
            set { SetValue(CustomControlRight7Property, value); }
        }

        public static readonly DependencyProperty CustomControlRight7Property =
            DependencyProperty.Register("CustomControlRight7", typeof(FrameworkElement), typeof(MediaItemHeaderBar));

        public FrameworkElement CustomControlRight4
        {
            get { return (FrameworkElement)GetValue(CustomControlRight4Property); }
            set { SetValue(CustomControlRight4Property, value); }
        }

        public static readonly DependencyProperty CustomControlRight4Property =
            DependencyProperty.Register("CustomControlRight4", typeof(FrameworkElement), typeof(MediaItemHeaderBar));

        /// <summary>
        /// Registered under the name OuterViewMode although its field is ViewContractNameProperty,
        /// and XAML and bindings use the registered name. It keys both the selector extension and
        /// the import helper.
        /// </summary>
        public string OuterViewMode
        {
            get { return (string)GetValue(ViewContractNameProperty); }
            set { SetValue(ViewContractNameProperty, value); }
        }

        public static readonly DependencyProperty ViewContractNameProperty =
            DependencyProperty.Register("OuterViewMode", typeof(string), typeof(MediaItemHeaderBar));

        public object ViewMode
        {
            get { return GetValue(ViewModeProperty); }
            set { SetValue(ViewModeProperty, value); }
        }

        /// <summary>
        /// ViewMode and ItemContext together identify a selector. Both bind two-way by default, so
        /// a choice made in the bar flows back to the bound source, and a change to either runs
        /// OnSelectionChanged.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(object), typeof(MediaItemHeaderBar), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((MediaItemHeaderBar)sender).OnSelectionChanged()));

        public object ItemContext
        {
            get { return GetValue(ItemContextProperty); }
            set { SetValue(ItemContextProperty, value); }
        }

        public static readonly DependencyProperty ItemContextProperty =
            DependencyProperty.Register("ItemContext", typeof(object), typeof(MediaItemHeaderBar), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((MediaItemHeaderBar)sender).OnSelectionChanged()));

        /// <summary>
        /// Resolves the content view model for the current ViewMode first. Then, if there are
        /// selectors, it moves the default collection view's current item to the selector whose
        /// ViewMode and ItemContext both match; if none matches, the current item stays. Setting
        /// the two properties one after the other runs this twice, and the first run sees the new
        /// ViewMode with the old ItemContext.
        /// </summary>
        private void OnSelectionChanged()
        {
            this.OnViewModeChanged(this.ViewMode);

            if (this.viewModeSelectors.IsNullOrEmpty())
            {
                return;
            }

            var selectorFound = this.viewModeSelectors.FirstOrDefault(item => object.Equals(item.ViewMode, this.ViewMode)
                 && object.Equals(item.ItemContext, this.ItemContext));

            if (selectorFound != null)
            {
                CollectionViewSource.GetDefaultView(this.viewModeSelectors).MoveCurrentTo(selectorFound);
            }
        }

        /// <summary>
        /// Builds the list in a fixed order: explicit selectors, then the extension's, then the
        /// exported ones. A non-null result is always a new array, so the reference check in the
        /// setter passes and the current item is picked again. With a Title set the list is null
        /// instead, so a titled bar has no selectors.
        /// </summary>
        private void UpdateViewModeSelectors()
        {
            if (this.Title == null)
            {
                IEnumerable<IViewModeSelector> viewModeSelectors = this.explicitViewModeSelectors.ToArray();

                if (viewModeSelectorExtension != null)
                {
                    viewModeSelectors = viewModeSelectors.Concat(viewModeSelectorExtension.ExtensionSelector).ToArray();
                }

                if (exportedViewModeSelectors != null)
                {
                    this.ViewModeSelectors = viewModeSelectors.Concat(exportedViewModeSelectors).ToArray();
                }
                else
                {
                    this.ViewModeSelectors = viewModeSelectors.ToArray();
                }
            }
            else
            {
                this.ViewModeSelectors = null;
            }
        }

        public IList<IViewModeSelector> ViewModeSelectors
        {
            get
            {
                return this.viewModeSelectors;
            }
            // Null or empty clears ViewMode and ItemContext, which runs OnSelectionChanged and so
            // resolves the view model from the DataContext. Otherwise only enabled selectors are
            // kept, and one is chosen as current: an exact match on both keys, else the fallback
            // chain below. PropertyChanged announces the change because this is a plain property,
            // not a dependency property.
            private set
            {
                if (this.viewModeSelectors != value)
                {
                    this.viewModeSelectors = value;

                    if (this.viewModeSelectors.IsNullOrEmpty())
                    {
                        this.ViewMode = null;
                        this.ItemContext = null;
                    }
                    else
                    {
                        // IsEnabled is read once here, so a selector that turns enabled or
                        // disabled later is seen only at the next rebuild.
                        this.viewModeSelectors = this.viewModeSelectors.Where(item => item.IsEnabled).ToList();

                        var selectorFound = this.viewModeSelectors.FirstOrDefault(item => object.Equals(item.ViewMode, this.ViewMode)
                             && object.Equals(item.ItemContext, this.ItemContext));

                        // Fallback order: a unique ViewMode match, then a unique ItemContext
                        // match, then the first of several ViewMode matches, then the first of
                        // several ItemContext matches. Example: ViewMode matches A and B and
                        // ItemContext matches only C, so C wins because the ViewMode matches are
                        // not unique. If nothing matches, selectorFound stays null.
                        if (selectorFound == null)
                        {
                            var selectorWithSameViewMode = this.viewModeSelectors.Where(item => object.Equals(item.ViewMode, this.ViewMode)).ToList();
                            var selectorWithSameItemContext = this.viewModeSelectors.Where(item => object.Equals(item.ItemContext, this.ItemContext)).ToList();

                            if (selectorWithSameViewMode.Count == 1)
                            {
                                selectorFound = selectorWithSameViewMode[0];
                            }
                            else if (selectorWithSameItemContext.Count == 1)
                            {
                                selectorFound = selectorWithSameItemContext[0];
                            }
                            else if (selectorWithSameViewMode.Count > 0)
                            {
                                selectorFound = selectorWithSameViewMode[0];
                            }
                            else if (selectorWithSameItemContext.Count > 1)
                            {
                                // prioritize the selector with ViewMode for now.
                                selectorFound = selectorWithSameItemContext[0];
                            }
                        }

                        // Moves the default view's current item using the chosen selector, which
                        // can still be null here when nothing matched.
                        CollectionViewSource.GetDefaultView(this.viewModeSelectors).MoveCurrentToItemOrFirst(selectorFound);
                    }

                    this.ReportPropertyChanged("ViewModeSelectors");
                }
            }
        }

        /// <summary>
        /// A non-null selection resolves its view model first and then writes ViewMode and
        /// ItemContext. Each write runs OnSelectionChanged again; when that resolves to the view
        /// model already tracked, only the custom controls are refreshed.
        /// </summary>
        private void selectorsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = (System.Windows.Controls.Primitives.Selector)sender;
            var selector = (IViewModeSelector)listBox.SelectedItem;

            if (selector != null)
            {
                this.OnViewModeChanged(selector.ViewMode);

                this.ViewMode = selector.ViewMode;
                this.ItemContext = selector.ItemContext;
            }
            else
            {
                // A null selection is undone by selecting again the item just removed, so the list
                // does not stay empty. Selecting it raises SelectionChanged again, this time with
                // a selector, before a clickable selector's click handler runs.
                listBox.SelectedItem = e.RemovedItems[0];

                var clickableSelector = e.RemovedItems[0] as IClickableViewModeSelector;
                if (clickableSelector != null)
                {
                    clickableSelector.HandleSelectorClicked();
                }
            }
        }

        /// <summary>
        /// Finds the view model for a view mode: the Locator entry keyed by viewMode.ToString(), or
        /// the DataContext when viewMode is null. Only an IBrowsingExtension is adopted; its five
        /// flags are copied into the bar and its PropertyChanged is followed. Any other result
        /// unhooks the old view model, leaves contentViewMode null and turns the zoom and
        /// display-mode flags off.
        /// </summary>
        private void OnViewModeChanged(object viewMode)
        {
            ViewModelBase viewModel = null;
            if (viewMode != null)
            {
                viewModel = Locator.Instance.ViewModels[viewMode.ToString()];
            }
            else
            {
                viewModel = this.DataContext as ViewModelBase;
            }

            // The comparison avoids subscribing twice. A view model that is not an
            // IBrowsingExtension is never stored, so it counts as new on every call and resets the
            // flags each time.
            if (this.contentViewMode != viewModel)
            {
                if (this.contentViewMode != null)
                {
                    this.contentViewMode.PropertyChanged -= this.viewModel_PropertyChanged;
                    this.contentViewMode = null;
                }

                var extendViewModel = viewModel as IBrowsingExtension;
                if (extendViewModel != null)
                {
                    this.contentViewMode = viewModel;
                    // contentViewMode is set just before this, so the display-mode callback writes
                    // back to the new view model the value just read from it.
                    this.MediaItemDisplayMode = extendViewModel.MediaItemDisplayMode;
                    this.IsZoomEnabled = extendViewModel.CanZoom;
                    this.IsZoomVisible = extendViewModel.IsZoomVisible;
                    this.CanChangeMediaItemDisplayMode = extendViewModel.CanChangeMediaItemDisplayMode;
                    this.IsMediaItemDisplayModesSelectorVisible = extendViewModel.IsMediaItemDisplayModesSelectorVisible;
                    viewModel.PropertyChanged += this.viewModel_PropertyChanged;
                }
                else
                {
                    this.IsZoomVisible = false;
                    this.IsZoomEnabled = false;
                    this.IsMediaItemDisplayModesSelectorVisible = false;
                    this.CanChangeMediaItemDisplayMode = false;
                }
            }

            // Runs on every call, even when the view model did not change; for a null view model
            // both slots end up empty.
            SetCustomControls(viewModel);
        }

        /// <summary>
        /// Clears both slots, then fills each one only if the view model implements
        /// IHeaderBarControlsSupported and lists that position name. A view model without a given
        /// name leaves that slot null.
        /// </summary>
        private void SetCustomControls(ViewModelBase viewModel)
        {
            CustomControlRight7 = null;
            CustomControlRight4 = null;

            var ISupported = viewModel as IHeaderBarControlsSupported;
            if (ISupported != null)
            {
                if (ISupported.Positions.Any(p => p == "PositionRight7"))
                {
                    CustomControlRight7 = Locator.Instance.CustomHeaderBars.GetCustomControl("PositionRight7", viewModel);
                }

                if (ISupported.Positions.Any(p => p == "PositionRight4"))
                {
                    CustomControlRight4 = Locator.Instance.CustomHeaderBars.GetCustomControl("PositionRight4", viewModel);
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged for plain properties; only ViewModeSelectors uses it.
        /// </summary>
        private void ReportPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICollectionView ArrangeGroupItems
        {
            get { return (ICollectionView)GetValue(ArrangeGroupItemsProperty); }
            set { SetValue(ArrangeGroupItemsProperty, value); }
        }

        public static readonly DependencyProperty ArrangeGroupItemsProperty =
            DependencyProperty.Register("ArrangeGroupItems", typeof(ICollectionView), typeof(MediaItemHeaderBar));

        public bool IsArrangeGroupVisible
        {
            get { return (bool)GetValue(IsArrangeGroupVisibleProperty); }
            set { SetValue(IsArrangeGroupVisibleProperty, value); }
        }

        /// <summary>
        /// Also gates SetRightControlWidth: a collapsed positon3 is shown again only while this is
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsArrangeGroupVisibleProperty =
            DependencyProperty.Register("IsArrangeGroupVisible", typeof(bool), typeof(MediaItemHeaderBar), new PropertyMetadata(false));

        public string ArrangeGroupTitle
        {
            get { return (string)GetValue(ArrangeGroupTitleProperty); }
            set { SetValue(ArrangeGroupTitleProperty, value); }
        }

        public static readonly DependencyProperty ArrangeGroupTitleProperty =
            DependencyProperty.Register("ArrangeGroupTitle", typeof(string), typeof(MediaItemHeaderBar));

        public string ArrangeGroupIcon
        {
            get { return (string)GetValue(ArrangeGroupIconProperty); }
            set { SetValue(ArrangeGroupIconProperty, value); }
        }

        public static readonly DependencyProperty ArrangeGroupIconProperty =
            DependencyProperty.Register("ArrangeGroupIcon", typeof(string), typeof(MediaItemHeaderBar), new UIPropertyMetadata("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_sort_by_16.png"));

        /// <summary>
        /// Both steps use the same free width: the bar's ActualWidth minus the ActualWidth of both
        /// panels.
        /// </summary>
        private void SetControlVisible()
        {
            this.AdjustZoomSliderWidth();
            this.SetRightControlWidth();
        }

        /// <summary>
        /// Picks the slider width from fixed steps by free width: over 156 gives 156, over 115
        /// gives 110, over 78 gives 75, over 62 gives 60, else 0. The bounds are strict, so 120
        /// free gives 110, exactly 156 free also gives 110, and 62 or less gives 0.
        /// </summary>
        private void AdjustZoomSliderWidth()
        {
            var usedWidth = this.ActualWidth - (this.leftPanel.ActualWidth + this.rightPanel.ActualWidth);

            if (usedWidth > 156)
            {
                this.ZoomSliderWidth = 156;
            }
            else if (usedWidth > 115)
            {
                this.ZoomSliderWidth = 110;
            }
            else if (usedWidth > 78)
            {
                this.ZoomSliderWidth = 75;
            }
            else if (usedWidth > 62)
            {
                this.ZoomSliderWidth = 60;
            }
            else
            {
                this.ZoomSliderWidth = 0;
            }
        }

        /// <summary>
        /// Collapses or restores the positon3 to positon7 elements, making one decision per call
        /// depending on whether the free width is under 5.
        /// </summary>
        private void SetRightControlWidth()
        {
            // Bars with two or fewer selectors leave the positions as they are, whatever the
            // width.
            if (this.ViewModeSelectors.IsNullOrEmpty())
            {
                return;
            }

            if (this.ViewModeSelectors.Count <= 2)
            {
                return;
            }

            // Skips the two calls after a collapse; see changeCount.
            if (this.changeCount >= 1)
            {
                this.changeCount = 0;
                returnCount++;
                return;
            }

            if (returnCount >= 1)
            {
                returnCount = 0;
                return;
            }

            // Widths are saved before any visibility change, so the dictionary holds current
            // widths for visible elements and the last width for collapsed ones.
            SaveControlWidth();

            var usedWidth = this.ActualWidth - (this.leftPanel.ActualWidth + this.rightPanel.ActualWidth);

            // Under 5 free pixels, the highest-numbered visible position is collapsed, and lower
            // ones may go with it. In the chain from 7, 6 also goes if usedWidth + w7 <= w6 or w6
            // is not positive, and so on down to 3. Example: usedWidth -20, w7 30, w6 40, w5 100:
            // -20 + 30 = 10 <= 40 hides 6, 10 + 40 = 50 <= 100 hides 5, then 150 is tested against
            // w4.
            if (usedWidth < 5)
            {
                this.changeCount++;
                // mark records that one chain has run, so each call starts from a single position,
                // the highest visible one.
                bool mark = false;
                if (positon7.Visibility == Visibility.Visible)
                {
                    mark = true;
                    if (positon6.Visibility == Visibility.Visible)
                    {
                        if (usedWidth + controlDic[POS7] <= controlDic[POS6] || controlDic[POS6] <= 0)
                        {
                            if (positon5.Visibility == Visibility.Visible)
                            {
                                if (usedWidth + controlDic[POS7] + controlDic[POS6] <= controlDic[POS5] || controlDic[POS5] <= 0)
                                {
                                    if (positon4.Visibility == Visibility.Visible)
                                    {
                                        if (usedWidth + controlDic[POS7] + controlDic[POS6] + controlDic[POS5] <= controlDic[POS4] || controlDic[POS4] <= 0)
                                        {
                                            if (positon3.Visibility == Visibility.Visible)
                                            {
                                                if (usedWidth + controlDic[POS7] + controlDic[POS6] + controlDic[POS5] + controlDic[POS4] <= controlDic[POS3] || controlDic[POS3]<=0)
                                                {
                                                    positon3.Visibility = Visibility.Collapsed;
                                                }
                                            }

                                            positon4.Visibility = Visibility.Collapsed;
                                        }
                                    }

                                    positon5.Visibility = Visibility.Collapsed;
                                }
                            }

                            positon6.Visibility = Visibility.Collapsed;

                        }
                    }

                    positon7.Visibility = Visibility.Collapsed;

                }

                // Reached only when positon7 was not visible. It collapses 6 and possibly 5, 4 and
                // 3, using width comparisons like those above.
                if (!mark && positon6.Visibility == Visibility.Visible)
                {
                    mark = true;
                    if (positon5.Visibility == Visibility.Visible)
                    {
                        if (usedWidth + controlDic[POS6] <= controlDic[POS5] || controlDic[POS5] <= 0)
                        {
                            if (positon4.Visibility == Visibility.Visible)
                            {
                                if (usedWidth + controlDic[POS6] + controlDic[POS5] <= controlDic[POS4] || controlDic[POS4] <= 0)
                                {
                                    if (positon3.Visibility == Visibility.Visible)
                                    {
                                        if (usedWidth + controlDic[POS6] + controlDic[POS5] + controlDic[POS4] <= controlDic[POS3])
                                        {
                                            positon3.Visibility = Visibility.Collapsed;
                                        }
                                    }

                                    positon4.Visibility = Visibility.Collapsed;
                                }
                            }
                            positon5.Visibility = Visibility.Collapsed;

                        }
                    }

                    positon6.Visibility = Visibility.Collapsed;
                }

                // Reached only when 7 and 6 were not visible; the chain starts from 5.
                if (!mark && positon5.Visibility == Visibility.Visible)
                {
                    mark = true;
                    if (positon4.Visibility == Visibility.Visible)
                    {
                        if (usedWidth + controlDic[POS5] <= controlDic[POS4] || controlDic[POS4] <= 0)
                        {
                            if (positon3.Visibility == Visibility.Visible)
                            {
                                if (usedWidth + controlDic[POS5] + controlDic[POS4] <= controlDic[POS3] || controlDic[POS3] <= 0)
                                {
                                    positon3.Visibility = Visibility.Collapsed;
                                }
                            }

                            positon4.Visibility = Visibility.Collapsed;
                        }
                    }

                    positon5.Visibility = Visibility.Collapsed;
                }

                // Reached only when 7 to 5 were not visible; collapses 4 and possibly 3.
                if (!mark && positon4.Visibility == Visibility.Visible)
                {
                    mark = true;
                    if (positon3.Visibility == Visibility.Visible)
                    {
                        if (usedWidth + controlDic[POS4] <= controlDic[POS3] || controlDic[POS3] <= 0)
                        {
                            positon3.Visibility = Visibility.Collapsed;
                        }
                    }

                    positon4.Visibility = Visibility.Collapsed;
                }

                // Last resort: only positon3 was visible, so it is collapsed alone.
                if (!mark && positon3.Visibility == Visibility.Visible)
                {
                    mark = true;
                    positon3.Visibility = Visibility.Collapsed;
                }

                // Nothing was visible to collapse, so the increment is undone and the next call is
                // not skipped.
                if (!mark)
                {
                    this.changeCount--;
                }
            }
            else
            {
                // With 5 or more free pixels, at most one collapsed position is restored per call,
                // lowest number first, and only when the free width exceeds its remembered width.
                // Position 3 also needs IsArrangeGroupVisible and position 6 needs
                // IsMediaItemDisplayModesSelectorVisible. Example: free 60, w3 80, w4 50, both
                // collapsed: 3 stays hidden, 4 is shown and the call returns.
                if (positon3.Visibility == Visibility.Collapsed && usedWidth > controlDic[POS3]
                    && this.IsArrangeGroupVisible == true)
                {
                    positon3.Visibility = Visibility.Visible;
                    return;
                }

                if (positon4.Visibility == Visibility.Collapsed && usedWidth > controlDic[POS4])
                {
                    positon4.Visibility = Visibility.Visible;
                    return;
                }

                if (positon5.Visibility == Visibility.Collapsed && usedWidth > controlDic[POS5])
                {
                    positon5.Visibility = Visibility.Visible;
                    return;
                }

                if (positon6.Visibility == Visibility.Collapsed && usedWidth > controlDic[POS6]
                     && this.IsMediaItemDisplayModesSelectorVisible == true)
                {
                    positon6.Visibility = Visibility.Visible;
                    return;
                }

                if (positon7.Visibility == Visibility.Collapsed && usedWidth > controlDic[POS7])
                {
                    positon7.Visibility = Visibility.Visible;
                    return;
                }
            }
        }

        /// <summary>
        /// Records each position's ActualWidth. A key's first entry takes the width as it is, even
        /// 0; later updates happen only above 10, so a collapsed element, whose ActualWidth is 0,
        /// keeps its last real width for the restore test. Example: positon5 measured 64 and then
        /// collapsed keeps 64, and it returns once the free width exceeds 64.
        /// </summary>
        private void SaveControlWidth()
        {
            if (!controlDic.ContainsKey(POS7))
            {
                controlDic.Add(POS7, positon7.ActualWidth);
            }
            else
            {
                if (positon7.ActualWidth > 10)
                {
                    controlDic[POS7] = positon7.ActualWidth;
                }
            }

            if (!controlDic.ContainsKey(POS6))
            {
                controlDic.Add(POS6, positon6.ActualWidth);
            }
            else
            {
                if (positon6.ActualWidth > 10)
                {
                    controlDic[POS6] = positon6.ActualWidth;
                }
            }

            if (!controlDic.ContainsKey(POS5))
            {
                controlDic.Add(POS5, positon5.ActualWidth);
            }
            else
            {
                if (positon5.ActualWidth > 10)
                {
                    controlDic[POS5] = positon5.ActualWidth;
                }
            }

            if (!controlDic.ContainsKey(POS4))
            {
                controlDic.Add(POS4, positon4.ActualWidth);
            }
            else
            {
                if (positon4.ActualWidth > 10)
                {
                    controlDic[POS4] = positon4.ActualWidth;
                }
            }

            if (!controlDic.ContainsKey(POS3))
            {
                controlDic.Add(POS3, positon3.ActualWidth);
            }
            else
            {
                if (positon3.ActualWidth > 10)
                {
                    controlDic[POS3] = positon3.ActualWidth;
                }
            }
        }
    }
}
