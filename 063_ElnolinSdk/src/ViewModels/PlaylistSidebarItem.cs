namespace Elnolin.Sdk.ViewModels
{
  using System.Globalization;
  using Attributes;
  using Nfx.Oops.Contracts;

  /// <summary>
  ///   Sidebar item used for predefined playlist type.
  /// </summary>
  [ExportSidebarItem("SidebarCategory.Music", 4240)]
  public class PlaylistSidebarItem : SidebarItem
  {
    public const string AutomationIdString = "Sidebar.Playlists";

    private string toolTip;

    /// <summary> Initializes the entry that the music category imports: the playlist screen. </summary>
    public PlaylistSidebarItem()
      : this(null, false)
    {
      this.SidebarTitle = Resources.Strings.IDS_PLAYLISTS;
    }

    /// <summary> Initializes a new instance of the <see cref="PlaylistSidebarItem" /> class. </summary>
    /// <param name="icon">The icon.</param>
    /// <param name="viewModel">The view model.</param>
    public PlaylistSidebarItem(string icon, IPlaylistViewModel viewModel)
      : this(icon, "MainViewMode.PlaylistEdit", viewModel)
    {
    }

    /// <summary> Initializes a new instance of the <see cref="PlaylistSidebarItem"/> class. </summary>
    /// <param name="icon">The icon.</param>
    /// <param name="viewMode">The view mode.</param>
    /// <param name="viewModel">The view model.</param>
    public PlaylistSidebarItem(string icon, string viewMode, IPlaylistViewModel viewModel)
      : base(icon, viewMode, viewModel)
    {
      // Binds the title to the playlist name through ItemContext, so a rename in the view model
      // updates the sidebar.
      System.Windows.Data.BindingOperations.SetBinding(this, SidebarTitleProperty, new System.Windows.Data.Binding("ItemContext.PlaylistName") { Source = this });
    }

    /// <summary> Initializes a new instance of the <see cref="PlaylistSidebarItem"/> class. </summary>
    /// <param name="viewModel">The view model.</param>
    /// <param name="isImportedPlaylist">A value indicating whether the playlist is an imported iTunes playlist.</param>
    public PlaylistSidebarItem(
      IPlaylistViewModel viewModel, bool isImportedPlaylist)
      : this(
        isImportedPlaylist
          ? "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_imported_playlist_16.png"
          : "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_playlist_16.png",
        viewModel)
    {
    }

    /// <summary> Executes delete action on sidebar item invoked through keyboard. </summary>
    public override void DeleteAction()
    {
      var viewModel = this.ItemContext as IPlaylistViewModel;
      if (viewModel == null)
      {
        return;
      }

      // Deletes only when the command allows it, so a keyboard delete obeys the same rules as the
      // command.
      if (viewModel.DeletePlaylistCommand.CanExecute(null))
      {
        viewModel.DeletePlaylistCommand.Execute(null);
      }
    }

    /// <inheritdoc />
    public override string AutomationId
    {
      get
      {
        // Depends on the item's position in the parent, so it needs Parent to be set, and it
        // changes when playlists are reordered; an item missing from the list gives index -1, as
        // in "Sidebar.Playlists.-1".
        int index = this.Parent.Items.IndexOf(this);
        return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", AutomationIdString, index);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the playlist will be saved or shown with unvalid user given name.
    /// </summary>
    /// <returns>
    /// TRUE if the playlist will be saved or shown with unvalid user given name.
    /// </returns>
    public virtual bool AllowInvalidFileNameChar
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets or sets the tool tip for the playlist item for a proper tool tip.
    /// </summary>
    public string ToolTip
    {
      get
      {
        return this.toolTip;
      }

      protected set
      {
        if (this.toolTip != value)
        {
          this.toolTip = value;
          this.ReportPropertyChanged("ToolTip");
        }
      }
    }
  }
}
