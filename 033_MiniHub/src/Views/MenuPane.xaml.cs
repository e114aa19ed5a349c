/*
 * Hosts a menu list in which picking an entry switches the main view to that entry's mode and
 * context. A map keyed by menu source remembers the last selected index. This lets the selection
 * be hidden and brought back through the two-way SearchStackControl property, or restored when a
 * menu source shown before is set again. ListBox_SelectionChanged, StackAction_Changed and
 * MenuSource_Changed all work on menuList and that shared map.
 */
namespace MiniHub.Views
{
  using MiniHub.ViewModels;
  using Ellemex.Library;
  using Ellemex.Library.Extensions;
  using Elnolin.Sdk.ViewModels;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Diagnostics.CodeAnalysis;
  public partial class MenuPane : UserControl
  {
    /// <summary>
    /// A map used to track the previously selected index in a menu list.
    /// </summary>
    private readonly Dictionary<object, int> lastSelectedIndex = new Dictionary<object, int>();

    public MenuPane()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Returns early when the sender isn't a ListBox, when the selection was cleared, or when the
    /// DataContext isn't a ViewModelBase; only ViewModeInfo entries trigger a switch.
    /// </summary>
    [SuppressMessage( "Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId="self" )]
    private void ListBox_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      ListBox listBox = sender as ListBox;
      if( listBox == null )
        return;

      if( listBox.SelectedItem == null )
        return;

      ViewModelBase viewModel = DataContext as ViewModelBase;
      if( viewModel == null )
        return;

      ViewModeInfo vm = listBox.SelectedItem as ViewModeInfo;
      if( vm != null )
      {
        {
          viewModel.MainView.TrySelectView( vm.ViewMode, vm.ItemContext );
          vm.OnActivated();
          this.menuList.SetValue( DragDropHelper.IsDragSourceProperty, vm.IsDragSource );
          // Setting the value back to None after a real selection means a later HideSelection or
          // GoBack counts as a change again, so StackAction_Changed runs; that handler does
          // nothing for None.
          this.SearchStackControl = SearchStackControl.None;
        }

      }
    }

    /// <summary>
    /// Binds the menu to a menu source.
    /// </summary>
    public static readonly DependencyProperty CurrentMenuProperty =
        DependencyProperty.Register( "MenuSource", typeof( ICollectionView ), typeof( MenuPane ),
        new FrameworkPropertyMetadata( MenuSource_Changed ) );
    
    /// <summary>
    /// Gets or sets the current menu.
    /// </summary>
    /// <value>The current menu.</value>
    public ICollectionView MenuSource
    {
      get { return (ICollectionView)GetValue( CurrentMenuProperty ); }
      set { SetValue( CurrentMenuProperty, value ); }
    }
    
    /// <summary>
    /// Binds the menu pane to a search stack.
    /// </summary>
    public static readonly DependencyProperty SearchStackControlProperty =
        DependencyProperty.Register( "SearchStackControl", typeof( SearchStackControl ), typeof( MenuPane ),
        new FrameworkPropertyMetadata( SearchStackControl.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, StackAction_Changed ) );

    /// <summary>
    /// Gets or sets the search stack control.
    /// </summary>
    /// <value>The search stack control.</value>
    public SearchStackControl SearchStackControl
    {
      get { return (SearchStackControl)GetValue( SearchStackControlProperty ); }
      set { SetValue( SearchStackControlProperty, value ); }
    }

    /// <summary>
    /// HideSelection saves the current index under the current MenuSource and clears the selection.
    /// GoBack restores the index saved for that same source. Any other value, including None, does
    /// nothing.
    /// </summary>
    private static void StackAction_Changed( object sender, DependencyPropertyChangedEventArgs e )
    {
      MenuPane self = sender as MenuPane;
      if( self == null )
        return;

      SearchStackControl control = (SearchStackControl)e.NewValue;
      switch( control )
      {
        case SearchStackControl.HideSelection:
          {
            self.lastSelectedIndex[ self.MenuSource ] = self.menuList.SelectedIndex;
            // The handler is detached while the index is set to -1 so that clearing the selection
            // doesn't run ListBox_SelectionChanged, then it is attached again.
            self.menuList.SelectionChanged -= self.ListBox_SelectionChanged;
            self.menuList.SelectedIndex = -1;
            self.menuList.SelectionChanged += self.ListBox_SelectionChanged;
          }
          break;

        case SearchStackControl.GoBack:
          {
            int index;
            // Nothing happens if no index was saved for this source. When the index does change,
            // ListBox_SelectionChanged runs, activates the entry again and resets
            // SearchStackControl to None.
            if( self.lastSelectedIndex.TryGetValue( self.MenuSource, out index ) )
              self.menuList.SelectedIndex = index;
          }
          break;
      }
    }

    private static void MenuSource_Changed( object sender, System.Windows.DependencyPropertyChangedEventArgs e )
    {
      MenuPane self = sender as MenuPane;
      if( self == null || e.NewValue == null )
        return;

      int index;
      if( self.lastSelectedIndex.TryGetValue( e.NewValue, out index ) )
      {
        // Queued on the dispatcher rather than set at once, so it runs after this property-changed
        // callback has returned.
        self.Dispatcher.BeginInvoke( new System.Action( () => self.menuList.SelectedIndex = index ) );
      }
    }
  }
}
