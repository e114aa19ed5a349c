namespace MiniHub.Views
{
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using MiniHub.Helper;
  using MiniHub.ViewModels;
  using Ellemex.Framework.MediaLibrary;
  using Elnolin.Sdk.Attributes;
  using Elnolin.Sdk.ViewModels;

  [ExportViewAttribute( "MainViewMode.PhotoVideoAlbum" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public partial class PhotoVideoAlbumView : UserControl
  {
    /// <summary>
    /// Stores the ThubmnailSize Property of the ListItems
    /// </summary>
    public static readonly DependencyProperty ThumbnailSizeProperty = DependencyProperty.Register( "ThumbnailSize", typeof( double ), typeof( PhotoVideoAlbumView ), new UIPropertyMetadata( 50.0 ) );

    private System.ComponentModel.DependencyPropertyDescriptor itemContextPropertyDescriptor;


    /// <summary>
    /// Initializes a new instance of the <see cref="PhotoVideoAlbumView"/> class.
    /// </summary>
    public PhotoVideoAlbumView()
    {
      this.InitializeComponent();
      this.Loaded += new RoutedEventHandler( self_Loaded );
      this.Unloaded += new RoutedEventHandler( self_Unloaded );
    }


    /// <summary>
    /// Handles the Loaded event of the self control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void self_Loaded( object sender, RoutedEventArgs e )
    {
      // Subscribed on load and removed on unload; the descriptor holds a strong reference, so a
      // missing removal would keep this view alive.
      this.ItemContextPropertyDescriptor.AddValueChanged( this.DataContext, this.ItemContextChanged );
      // Called once directly because AddValueChanged only reports later changes, not the current
      // ItemContext.
      this.ItemContextChanged();
    }


    /// <summary>
    /// Handles the Unloaded event of the self control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void self_Unloaded( object sender, RoutedEventArgs e )
    {
      this.ItemContextPropertyDescriptor.RemoveValueChanged( this.DataContext, this.ItemContextChanged );
    }

    /// <summary>
    /// Builds and cache the <see cref="ItemContextPropertyDescriptor"/> in lazy mode.
    /// </summary>
    private System.ComponentModel.DependencyPropertyDescriptor ItemContextPropertyDescriptor
    {
      // Built on first use and then reused, so the same descriptor handles both add and remove.
      get { return this.itemContextPropertyDescriptor ?? ( this.itemContextPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty( MainViewModelBase.ItemContextProperty, typeof( MainViewModelBase ) ) ); }
    }



    /// <summary>
    /// Binding to the setting Settings[...].ThumbnailSize of MiniHubViewSettingsHelper
    /// </summary>
    public double ThumbnailSize
    {
      get { return (double)GetValue( ThumbnailSizeProperty ); }
      set { SetValue( ThumbnailSizeProperty, value ); }
    }

    /// <summary>
    /// Resets the setting of the view using the ItemContext of the underlying DataContext
    /// </summary>
    private void ItemContextChanged( object sender, System.EventArgs e )
    {
      this.ItemContextChanged();
    }

    /// <summary>
    /// Resets the setting of the view using the ItemContext of the underlying DataContext
    /// </summary>
    private void ItemContextChanged()
    {
      PlaylistViewModel model = this.DataContext as PlaylistViewModel;
      if( model != null )
      {
        object context = model.ItemContext;
        // With no ItemContext the previous binding is kept, or the default 50 applies if none was
        // set.
        if( context != null )
        {
          // The path puts the album into an indexer key, for example
          // "Settings[PhotoVideoAlbum.7].ThumbnailSize" when ItemContext gives "7", so each album
          // keeps its own size.
          Binding binding = new Binding( string.Format( System.Globalization.CultureInfo.CurrentCulture, this.SettingKeyFormatter, context.ToString() ) )
          {
            // TwoWay writes size changes from the view back into the stored per-album setting.
            Source = MiniHubViewSettingsHelper.Instance,
            Mode = BindingMode.TwoWay
          };
          BindingOperations.SetBinding( this, PhotoVideoAlbumView.ThumbnailSizeProperty, binding );
        }
      }
    }

    /// <summary>
    /// Override this property to specify the name of the setting key.
    /// </summary>
    /// <value>The name of the setting key.</value>
    protected virtual string SettingKeyFormatter
    {
      // Subclasses supply another prefix so photo and mixed albums keep separate sizes; {0} must
      // stay in the format.
      get { return "Settings[PhotoVideoAlbum.{0}].ThumbnailSize"; }
    }
  }


  /// <summary>
  /// PhotoAlbumView
  /// </summary>
  [ExportViewAttribute( "MainViewMode.PhotoAlbum" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public class PhotoAlbumView : PhotoVideoAlbumView
  {
    protected override string SettingKeyFormatter
    {
      get { return "Settings[PhotoAlbum.{0}].ThumbnailSize"; }
    }

    public PhotoAlbumView()
    {
      // Set after the base constructor has subscribed Loaded, so the first ItemContextChanged sees
      // this view model.
      DataContext = Elnolin.Sdk.Locator.Instance.ViewModels[ "MainViewMode.PhotoAlbum" ];
    }
  }
}
