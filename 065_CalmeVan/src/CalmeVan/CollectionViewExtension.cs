/*
 * Provides the view model for a clip-art picker. It waits for GraphicsLoader's shared clip-art
 * list, wraps that list in a collection view grouped and sorted by Category and Name, and keeps a
 * selected item in step with the view. Construction calls Initialize, which builds the view at
 * once if the loader has finished; otherwise it starts loading and builds the view from the
 * completion callback on the UI thread. Until then ClipArts is null. A command lets the user pick
 * an image file, which becomes a new ClipArt passed to the main window's attachment view model. A
 * separate extension method reads a DescriptionAttribute from a reflected member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using CalmeVan.ViewModels;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Input;
using Microsoft.Win32;
using CalmeVan.Helper;

namespace CalmeVan
{
    public class ClipArtPropertyViewModel : ViewModeBase
    {

        /// <summary>
        /// These extensions are used twice by GetFilterString: once for the displayed pattern list
        /// and once for the dialog's match patterns. Their order is the order the user sees.
        /// </summary>
        public static string[] clipArtExtensions = new string[] { ".BMP", ".JPG", ".JPEG", ".PNG", ".TIF", ".TIFF", ".SVG", "WEBP" };

        #region Instnatce
        #region Clip Art
        /// <summary>
        /// Stays null until GetPropertyCategory runs with a loaded list. Bindings learn of the new
        /// view through the "ClipArts" notification raised there.
        /// </summary>
        private ICollectionView clipArts;
        public ICollectionView ClipArts
        {
            get { return this.clipArts; }
        }

        private ClipArt currentItem;
        /// <summary>
        /// The view's current position moves only when the new value is one of the view's items.
        /// Setting null or an outside item changes this property but leaves the view where it was.
        /// A notification is raised only when the value actually changes.
        /// </summary>
        public ClipArt CurrentItem
        {
            get { return this.currentItem; }
            set
            {
                if (this.currentItem != value)
                {
                    this.currentItem = value;
                    if (this.ClipArts.Contains(value))
                    {
                        this.ClipArts.MoveCurrentTo(value);
                    }
                    OnPropertyChanged("CurrentItem");
                }
            }
        }
        #endregion
	    #endregion

        #region Variable
        private long _offsetX = 0;
        private long _offsetY = 0;
        private double _rotation = 0;
        private bool _isInitProperty = false;
	    #endregion

        #region Constructor
        public ClipArtPropertyViewModel()
        {
            this.Initialize();
        }
	    #endregion

        #region Init Methods
        /// <summary>
        /// If the loader is not ready, the handler is attached before LoadAsync starts so the
        /// completion cannot be missed, and the method returns. GetPropertyCategory then runs from
        /// LoadCompletedCallback instead of here.
        /// </summary>
        private void Initialize()
        {
            if ( GraphicsLoader.Instance.IsInitialized==false)
            {
                GraphicsLoader.Instance.LoadCompleted += LoadCompletedCallback;
                GraphicsLoader.Instance.LoadAsync();
                return;
            }
            GetPropertyCategory();
        }

        private void LoadCompletedCallback(object sender,RunWorkerCompletedEventArgs e)
        {
            // Detaching first means the shared loader holds no reference to this view model
            // afterwards and will not call it again on a later load.
            GraphicsLoader.Instance.LoadCompleted -= LoadCompletedCallback;

            Action callback = () => GetPropertyCategory();
            // The collection view must be built on the dispatcher thread that owns this object.
            // The work runs directly when already on that thread; otherwise it is queued at Normal
            // priority.
            if (this.CheckAccess() == true)
                callback();
            else
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, callback);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Raises a notification on every set, even when the value is unchanged. The same holds for
        /// OffsetY and Rotation.
        /// </summary>
        public long OffsetX
        {
            get { return _offsetX; }
            set
            {
                _offsetX = value;
                OnPropertyChanged("OffsetX");
            }
        }

        public long OffsetY
        {
            get { return _offsetY; }
            set
            {
                _offsetY = value;
                OnPropertyChanged("OffsetY");
            }
        }

        public double Rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value;
                OnPropertyChanged("Rotation");
            }
        }
        #endregion

        #region Logic Method
        /// <summary>
        /// Assigning through the properties raises three notifications: OffsetX, OffsetY and
        /// Rotation.
        /// </summary>
        private void SetDefaultProperty()
        {
            OffsetX = OffsetY = 0;
            Rotation = 0;
        }

        /// <summary>
        /// When the loader's list is null, nothing changes and ClipArts keeps its previous value.
        /// </summary>
        private void GetPropertyCategory()
        {
            var photoRes = GraphicsLoader.Instance.ClipArts;
            if (photoRes != null)
            {
                // GetDefaultView returns the shared view for this collection. The grouping and
                // sorts below are added to it only when it has none yet.
                this.clipArts = CollectionViewSource.GetDefaultView(photoRes);
                if (this.clipArts.GroupDescriptions.Count == 0)
                    this.clipArts.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
                if (this.clipArts.SortDescriptions.Count == 0)
                {
                    this.clipArts.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending));
                    // Category is the primary sort key and Name breaks ties, so items inside each
                    // Category group appear in name order.
                    this.clipArts.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                OnPropertyChanged("ClipArts");
                // Clears the selection after the view is built. Because currentItem starts as
                // null, the first build raises no CurrentItem notification.
                this.CurrentItem = null;
            }
        }

        private void Asset_IsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool newVal = (bool)e.NewValue;
        }
        #endregion

        #region Command

        /// <summary>
        /// A new command object is created on each get. CanExecute depends on the main window
        /// having a selected image.
        /// </summary>
        public ICommand LoadClipArtCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (args) => {
                        return !String.IsNullOrEmpty((Application.Current.MainWindow as MainWindow).CurrentSelectedImage);
                    },
					ExecuteCallback = (args) =>
                    {
                        var mainWin = Application.Current.MainWindow as MainWindow;
                        // Rechecked here because Execute can be called without a prior CanExecute
                        // check.
                        if (String.IsNullOrEmpty(mainWin.CurrentSelectedImage) == true)
                            return;
                        try
                        {
                            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                            // The dialog opens in the folder remembered from the last pick.
                            // RestoreDirectory puts the process's current directory back after the
                            // dialog closes.
                            dlg.InitialDirectory = mainWin.LastOpenFilePath;
                            dlg.Filter = GetFilterString();
                            dlg.Multiselect = false;
                            dlg.RestoreDirectory = true;
                            var isSelected = dlg.ShowDialog();
                            if (isSelected == true)
                            {
                                // Stores the chosen file's folder so the next dialog starts there.
                                mainWin.LastOpenFilePath = System.IO.Path.GetDirectoryName(dlg.FileName);
                                ClipArt clipArt = new ClipArt
                                {
                                    AbsolutePath = dlg.FileName
                                };
                                // Only AbsolutePath is set on the new item before it is handed to
                                // the attachment view model.
                                mainWin.AttachmentViewModel.AddClipArt(clipArt);
                            }
                        }
                        catch (Exception ex)
                        {
                            // On any failure the remembered folder is cleared, so the next dialog
                            // does not start from it, and the exception is traced.
                            mainWin.LastOpenFilePath = "";
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Builds the filter as label, then the comma list in brackets, a bar, and the semicolon
        /// list. For example, with only .BMP and .JPG this gives label +
        /// "(*.BMP,*.JPG)|*.BMP;*.JPG". The dialog shows the part before the bar and matches files
        /// with the part after it.
        /// </summary>
        string GetFilterString()
        {   
            string modelString = "";
            string filterString = "";
            modelString = GetFilterString(true);
            filterString = GetFilterString(false);
            return Resources.Strings.IDS_IMAGE_FILES + "(" + modelString + ")" + "|" + filterString;
        }
        /// <summary>
        /// A true argument separates the patterns with commas for display. A false argument
        /// separates them with semicolons, the separator the file dialog uses between patterns.
        /// </summary>
        string GetFilterString(bool comma)
        {
            string modelString = "";
            foreach (var ext in clipArtExtensions)
            {
                if (comma)
                {
                    modelString += "*" + ext + ",";
                }
                else
                {
                    modelString += "*" + ext + ";";
                }
            }
            //禁止出现*.ext;*  这样的拼接  要去掉句末的;或,
            modelString = modelString.Remove(modelString.Length - 1, 1);
            return modelString;
        }
	    #endregion

    }
    public static class CustomAttributeProviderExtension
    {
        /// <summary>
        /// Only attributes declared directly on the member are read (inherit is false). The first
        /// DescriptionAttribute found wins. A null item throws ArgumentNullException, and a member
        /// with no such attribute throws ArgumentException.
        /// </summary>
        public static string GetDescription(this ICustomAttributeProvider item)
        {
            if (item == null) throw new ArgumentNullException("item");

            var attribute = item.GetCustomAttributes(typeof(DescriptionAttribute), false)
                                .OfType<DescriptionAttribute>().FirstOrDefault();
            if (attribute != null)
                return attribute.Description;

            throw new ArgumentException("Item does not have a DescrtiptionAttribute: " + item);
        }
    }
}
