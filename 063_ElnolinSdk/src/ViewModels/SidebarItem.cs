namespace Elnolin.Sdk.ViewModels
{
  using System;
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Ellemex.Library;
  using Ellemex.MediaLibrary;
  using Ellemex.Nfx.Core;
  using Elnolin.Sdk.Helper;
  using Elnolin.Sdk.Properties;

  /// <summary>
  ///   Sidebar item view model base class.
  /// </summary>
  public abstract class SidebarItem : ViewModelBase, ICheckableDropTarget, Ellemex.Library.IDropTarget, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
  {
    /// <summary>
    /// Holds a view mode key; OpenCommand treats "MainViewMode.Undefined" as meaning there is no
    /// view to open.
    /// </summary>
    private string viewMode = "MainViewMode.Undefined";

    private bool isEnabled = true;

    private bool isVisible = true;

    private bool isCategorySelected = false;

    private bool isCategoryPartition = false;

    private bool isChildlessRoot = false;

    private bool isChildHovered = false;

    private bool isBlockedByLicense = false;

    private bool isActive = false;

    private bool isSelected = false;

    private bool isHoldSelected = false;

    private bool hasButton = false;

    private ICommand buttonCommand = null;

    private ImageSource buttonIcon = null;

    private ImageSource buttonIconHover = null;

    private ImageSource buttonIconDisabled = null;

    private string buttonToolTip;

    private bool isTipVisible = false;

    private string tipContent;

    private bool isBalloonWindowClosed = false;

    private double balloonVerticalOffset = 0.0;

    private bool? isAnimationEnabled;

    private BitmapImage icon;

    /// <summary>
    /// Registered as a dependency property so PlaylistSidebarItem can bind the title to its
    /// context; the other members raise change notifications through ReportPropertyChanged.
    /// </summary>
    public static readonly DependencyProperty SidebarTitleProperty =
        DependencyProperty.Register(
            "SidebarTitle", typeof(string), typeof(SidebarItem));

    /// <summary>
    ///   Gets automation ID.
    /// </summary>
    public abstract string AutomationId { get; }

    /// <summary>
    ///   Gets the name used by accessibility tools.
    /// </summary>
    public virtual string AutomationName
    {
      get
      {
        // Never null, so accessibility tools get an empty name when no title is set.
        return this.SidebarTitle ?? string.Empty;
      }
    }

    /// <summary>
    ///   Gets the identifier to determine if sidebar item was in the category which automation id fitted to.
    /// </summary>
    /// <remarks>
    ///   Because of predefined category sidebar items have no IsCategory set.
    ///   CurrentCategoryId can used to parents of these sidebar items.
    /// </remarks>
    public virtual string CurrentCategoryId
    {
      get { return string.Empty; }
    }

    /// <summary>
    ///   Gets a value indicating whether sidebar item is a category.
    /// </summary>
    public virtual bool IsCategory
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///   Gets a value indicating whether sidebar item has children.
    /// </summary>
    public virtual bool HasChildren
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether category entry is selected.
    /// </summary>
    /// <remarks>
    ///   Entry in predefined category that is set by sidebar framework.
    /// </remarks>
    public bool IsCategorySelected
    {
      get
      {
        return this.isCategorySelected;
      }

      set
      {
        this.isCategorySelected = value;
        this.ReportPropertyChanged("IsCategorySelected");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item should be partitioned from rest of entries in the category.
    /// </summary>
    /// <remarks>
    ///   Mostly last item in sidebar category should be partitioned.
    /// </remarks>
    public bool IsCategoryPartition
    {
      get
      {
        return this.isCategoryPartition;
      }

      set
      {
        this.isCategoryPartition = value;
        this.ReportPropertyChanged("IsCategoryPartition");
      }
    }

    /// <summary>
    ///   Gets a value indicating whether sidebar item is a main entry.
    /// </summary>
    /// <remarks>
    ///   By convention the first entry in every category is the main entry.
    /// </remarks>
    public virtual bool IsMainEntry
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item has spearation line (before sidebar item).
    /// </summary>
    public bool HasSeparator { get; set; }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item is a root without any children.
    /// </summary>
    public bool IsChildlessRoot
    {
      get
      {
        return this.isChildlessRoot;
      }

      set
      {
        this.isChildlessRoot = value;
        this.ReportPropertyChanged("IsChildlessRoot");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item is a parent root and owns hovered child.
    /// </summary>
    public bool IsChildHovered
    {
      get
      {
        return this.isChildHovered;
      }

      set
      {
        this.isChildHovered = value;
        this.ReportPropertyChanged("IsChildHovered");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item is hidden.
    /// </summary>
    public bool IsHidden { get; set; }

    /// <summary>
    ///   Gets a value indicating whether sidebar item is limited by user license.
    /// </summary>
    public bool IsBlockedByLicense
    {
      get
      {
        return this.isBlockedByLicense;
      }

      set
      {
        this.isBlockedByLicense = value;
        this.ReportPropertyChanged("IsBlockedByLicense");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item is active.
    /// </summary>
    /// <remarks>
    ///   Predefined sidebar items can not be deleted or renamed while active.
    /// </remarks>
    public bool IsActiveItem
    {
      get
      {
        return this.isActive;
      }

      set
      {
        this.isActive = value;
        this.ReportPropertyChanged("IsActiveItem");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item is selcected.
    /// </summary>
    /// <remarks>
    ///   If IsSelected is true view associated with sidebar item will be opened.
    /// </remarks>
    public virtual bool IsSelected
    {
      get
      {
        return this.isSelected;
      }

      set
      {
        // Resets animation to the undecided state only on a real selection change; a repeated
        // assignment of the same value still raises IsSelected but leaves IsAnimationEnabled
        // alone.
        if (this.isSelected != value)
        {
          IsAnimationEnabled = null;
        }
        this.isSelected = value;
        this.ReportPropertyChanged("IsSelected");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item is selected before pointer has been hover item.
    /// </summary>
    public bool IsHoldSelected
    {
      get
      {
        return this.isHoldSelected;
      }

      set
      {
        this.isHoldSelected = value;
        this.ReportPropertyChanged("IsHoldSelected");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether sidebar item shows button on right side instead of badge (hover event required).
    /// </summary>
    public bool HasButton
    {
      get
      {
        return this.hasButton;
      }

      set
      {
        this.hasButton = value;
        this.ReportPropertyChanged("HasButton");
      }
    }

    /// <summary>
    ///   Gets or sets a command which is executed when sidebar item button is clicked.
    /// </summary>
    public ICommand ButtonCommand
    {
      get
      {
        return this.buttonCommand;
      }

      set
      {
        this.buttonCommand = value;
        this.ReportPropertyChanged("ButtonCommand");
      }
    }

    /// <summary>
    ///   Gets or sets an icon used by sidebar item button.
    /// </summary>
    public ImageSource ButtonIcon
    {
      get
      {
        return this.buttonIcon;
      }

      set
      {
        this.buttonIcon = value;
        this.ReportPropertyChanged("ButtonIcon");
      }
    }

    /// <summary>
    ///   Gets or sets the icon which is used by sidebar item button while sidebar item is hovered.
    /// </summary>
    public ImageSource ButtonIconHover
    {
      get
      {
        return this.buttonIconHover;
      }

      set
      {
        this.buttonIconHover = value;
        this.ReportPropertyChanged("ButtonIconHover");
      }
    }

    /// <summary>
    ///   Gets or sets an icon used by sidebar item button.
    /// </summary>
    public ImageSource ButtonIconDisabled
    {
      get
      {
        // Falls back to the normal icon, so a button with no disabled icon still shows one.
        return this.buttonIconDisabled ?? this.buttonIcon;
      }

      set
      {
        this.buttonIconDisabled = value;
        this.ReportPropertyChanged("ButtonIconDisabled");
      }
    }

    /// <summary>
    ///   Gets or sets a tool tip which is shown while pointer is above sidebar item button.
    /// </summary>
    public string ButtonToolTip
    {
      get
      {
        return this.buttonToolTip;
      }

      set
      {
        this.buttonToolTip = value;
        this.ReportPropertyChanged("ButtonToolTip");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether tip is visible.
    /// </summary>
    public bool IsTipVisible
    {
      get
      {
        return this.isTipVisible;
      }

      set
      {
        this.isTipVisible = value;
        this.ReportPropertyChanged("IsTipVisible");
      }
    }

    /// <summary>
    ///   Gets or sets the message for balloon.
    /// </summary>
    public string TipContent
    {
      get
      {
        return this.tipContent;
      }

      set
      {
        this.tipContent = value;
        this.ReportPropertyChanged("TipContent");
      }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether the balloon window is closed.
    /// </summary>
    public virtual bool IsBalloonWindowClosed
    {
      get
      {
        return this.isBalloonWindowClosed;
      }

      set
      {
        // Raises the change only on a real change, so bindings that write back the same value
        // cause no extra notification.
        if (isBalloonWindowClosed != value)
        {
          isBalloonWindowClosed = value;
          ReportPropertyChanged("IsBalloonWindowClosed");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the Music balloon has to be gone forever.
    /// </summary>
    public bool IsShowBalloonForMusic
    {
      get
      {
        return Settings.Default.IsShowBalloonForMusic;
      }

      set
      {
        // Saves only on a real change, so repeated bindings do not write the settings file each
        // time.
        if (Settings.Default.IsShowBalloonForMusic != value)
        {
          Settings.Default.IsShowBalloonForMusic = value;
          Settings.Default.Save();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the folder balloon has to be gone forever.
    /// </summary>
    public bool IsShowBalloonForFolder
    {
      get
      {
        return Sdk.Properties.CommonSettings.Instance.IsShowBalloonForFolder;
      }

      set
      {
        // Saves only on a real change, as for the music balloon setting.
        if (Sdk.Properties.CommonSettings.Instance.IsShowBalloonForFolder != value)
        {
          Sdk.Properties.CommonSettings.Instance.IsShowBalloonForFolder = value;
          Sdk.Properties.CommonSettings.Instance.Save();
        }
      }
    }

    /// <summary>
    ///   Gets or sets the vertical offset of the balloon tip.
    /// </summary>
    public double BalloonVerticalOffset
    {
      get
      {
        return this.balloonVerticalOffset;
      }

      set
      {
        if (this.balloonVerticalOffset != value)
        {
          this.balloonVerticalOffset = value;
          this.ReportPropertyChanged("BalloonVerticalOffset");
        }
      }
    }

    /// <summary>
    /// Null means undecided; setting IsSelected to a different value resets it to null.
    /// </summary>
    public bool? IsAnimationEnabled
    {
      get
      {
        return this.isAnimationEnabled;
      }

      set
      {
        if (this.isAnimationEnabled != value)
        {
          this.isAnimationEnabled = value;
          ReportPropertyChanged("IsAnimationEnabled");
        }
      }
    }

    /// <summary>
    ///   Gets view mode used by sidebar item.
    /// </summary>
    public virtual string ViewMode
    {
      // Has no change notification, so a view mode set after binding is not pushed to the UI.
      get => viewMode;
      set => viewMode = value;
    }

    /// <summary>
    ///   Gets item context used by sidebar item.
    /// </summary>
    public object ItemContext { get; private set; }

    /// <summary>
    ///   Gets or sets the title used by sidebar item.
    /// </summary>
    public string SidebarTitle
    {
      get { return GetValue(SidebarTitleProperty) as string; }
      set { SetValue(SidebarTitleProperty, value); }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether category sidebar item is expanded.
    /// </summary>
    /// <remarks>
    ///   If sidebar item is no category expanded can be ignored.
    /// </remarks>
    public virtual bool IsExpanded
    {
      get { return false; }

      set { }
    }

    /// <summary>
    ///   Gets or sets a value indicating whether MultiViewSidebar has enabled this sidebar item.
    /// </summary>
    /// <remarks>
    ///   This property will be set by the MultiViewSidebar.
    /// </remarks>
    public bool IsEnabled
    {
      get
      {
        return this.isEnabled;
      }

      set
      {
        if (this.isEnabled != value)
        {
          this.isEnabled = value;
          this.ReportPropertyChanged("IsEnabled");
        }
      }
    }

    /// <summary>
    ///   Gets a value indicating whether MultiViewSidebar has allowed this sidebar item to be visible.
    /// </summary>
    /// <remarks>
    ///   This property will be set by the MultiViewSidebar.
    /// </remarks>
    public virtual bool IsVisible
    {
      get
      {
        return this.isVisible;
      }

      set
      {
        if (this.isVisible != value)
        {
          this.isVisible = value;
          this.ReportPropertyChanged("IsVisible");
        }
      }
    }

    /// <summary>
    ///   Gets a value indicating whether ViewMode has allowed sidebar item to be visible.
    /// </summary>
    /// <remarks>
    ///   This property defines whether sidebar item is visible, if the context view has tabs displayed.
    /// </remarks>
    public virtual bool HasTabs
    {
      get { return false; }
    }

    /// <summary>
    ///   Gets a value indicating whether sidebar item is for device or storage device dialog is open.
    /// </summary>
    public virtual bool IsFolderBrowsingOpen
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///   Gets a value indicating whether sidebar item is in the media library.
    /// </summary>
    public virtual bool IsLibraryItem
    {
      get
      {
        return true;
      }
    }
    /// <summary>
    ///   Default action on sidebar item invoked through keyboard.
    /// </summary>
    public virtual void DefaultAction()
    {
    }

    /// <summary>
    ///   Execute delete action on sidebar item invoked through keyboard.
    /// </summary>
    public virtual void DeleteAction()
    {
    }

    /// <summary> Executed when sidebar item is clicked. </summary>
    public virtual void OnClick()
    {
    }

    /// <summary>
    /// Gets or sets sidebar item icon.
    /// </summary>
    public BitmapImage Icon
    {
      get
      {
        return this.icon;
      }

      set
      {
        this.icon = value;
        this.ReportPropertyChanged("Icon");
      }
    }

    /// <summary>
    /// Gets or sets parent category.
    /// </summary>
    public SidebarCategory Parent { get; set; }

    public ContextMenu ContextMenu { get; set; }

    private bool isOpenedContextMenu = false;

    /// <summary>
    /// Gets or sets a value indicating whetner context menu is shown.
    /// </summary>
    public bool IsOpenedContextMenu
    {
      get
      {
        return this.isOpenedContextMenu;
      }

      set
      {
        if (this.isOpenedContextMenu != value)
        {
          this.isOpenedContextMenu = value;
          this.ReportPropertyChanged("IsOpenedContextMenu");
        }
      }
    }

    /// <summary>
    /// Implemented explicitly so MEF calls it here; subclasses override the protected
    /// OnImportsSatisfied instead.
    /// </summary>
    void System.ComponentModel.Composition.IPartImportsSatisfiedNotification.OnImportsSatisfied()
    {
      this.OnImportsSatisfied();
    }

    protected virtual void OnImportsSatisfied()
    {
    }

    /// <summary>
    /// Every constructor ends here; a null itemContext throws before any state is set.
    /// </summary>
    protected SidebarItem(string icon, string viewMode, object itemContext)
    {
      if (itemContext == null)
      {
        throw new ArgumentNullException(nameof(itemContext));
      }

      // An empty or null icon leaves the icon unset and creates no image.
      if (!string.IsNullOrEmpty(icon))
      {
        this.icon = ImageProvider.CreateImageSource(new Uri(icon, UriKind.RelativeOrAbsolute), false);
      }

      this.viewMode = viewMode;
      this.ItemContext = itemContext;
      // Runs last, when the item is fully built, because it looks the menu up by the runtime type
      // name.
      this.ContextMenu = this.FindContextMenuByConvention();
    }

    /// <summary>
    /// Passes the proxy as the item context, so a null proxy is rejected there as itemContext
    /// before this body runs; the view mode is then taken from the proxy.
    /// </summary>
    protected SidebarItem(string icon, ViewModelProxy viewModelProxy)
      : this(icon, null, viewModelProxy)
    {
      if (viewModelProxy == null)
      {
        throw new ArgumentNullException(nameof(viewModelProxy));
      }

      this.viewMode = viewModelProxy.ViewMode;
    }

    /// <summary>
    /// Uses the view mode string itself as the item context.
    /// </summary>
    protected SidebarItem(string icon, string viewMode)
      : this(icon, viewMode, viewMode)
    {
    }

    /// <summary>
    /// Returns 0 (no drop) while the trial has expired or the parent category is collapsed;
    /// otherwise the context's own drop target decides, then the main view.
    /// </summary>
    public virtual int CanDrop(DragEventArgs e, int insertionIndex)
    {
      if (LicenseHelper.IsTrialExpired())
      {
        return 0;
      }

      if (Parent != null && !Parent.IsExpanded)
      {
        return 0;
      }

      // A positive answer from the context is returned as 1, whatever count it gave.
      if (ItemContext is Ellemex.Library.IDropTarget dropTarget
          && dropTarget.CanDrop(e, insertionIndex) > 0)
      {
        return 1;
      }

      // Index -1 hands the decision to the main view with no insertion position.
      return MainView.CanDrop(e, -1);
    }

    public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
    {
      // The same context that accepts drops in CanDrop takes them; otherwise the drop goes to the
      // main view at index -1 with no target item.
      if (ItemContext is Ellemex.Library.IDropTarget dropTarget
          && dropTarget.CanDrop(e, insertionIndex) > 0)
      {
        dropTarget.Drop(e, insertionIndex, targetItem);
      }
      else
      {
        MainView.Drop(e, -1, null);
      }
    }

    public virtual int GetAcceptedItemsCount(IDataObject data)
    {
      var target = this.ItemContext as ICheckableDropTarget;
      if (target == null)
      {
        // Returns -1 when the context cannot count accepted items.
        return -1;
      }

      return target.GetAcceptedItemsCount(data);
    }

    /// <summary>
    /// Call this when the item's position or the data behind AutomationId changes, since that value
    /// is computed on each read and raises no notification of its own.
    /// </summary>
    public void UpdateAutomationId()
    {
      this.ReportPropertyChanged("AutomationId");
    }

    public ContextMenu FindContextMenuByConvention()
    {
      try
      {
        // The export contract is the concrete type name plus ".ContextMenu", so
        // PlaylistSidebarItem looks for "PlaylistSidebarItem.ContextMenu".
        return CompositionHelper.Default.Container.GetExportedValueOrDefault<ContextMenu>(this.GetType().Name + ".ContextMenu");
      }
      catch (CompositionException)
      {
        // A composition failure yields no menu, so a broken export does not stop the item from
        // being built.
        return null;
      }
    }

    /// <summary>
    ///   Gets a command that opens the SidebarItem.
    /// </summary>
    public ICommand OpenCommand
    {
      get
      {
        // A new command is built on each read; it can always execute but does nothing when no view
        // mode is set.
        return new GenericCommand
        {
          CanExecuteCallback = _ => true,
          ExecuteCallback = _ =>
          {
            if (ViewMode != "MainViewMode.Undefined")
              MainView.TrySelectView(ViewMode, ItemContext);
          }
        };
      }
    }
  }
}
