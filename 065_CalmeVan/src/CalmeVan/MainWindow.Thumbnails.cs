/*
 * Adds image files to the import thumbnail list and builds the three commands every new thumbnail
 * carries: remove the selection, remove everything, and open the image in the editor. For each
 * path not already listed, a 72-pixel thumbnail is read on the calling thread. A queued dispatcher
 * callback then decodes it into a BitmapImage and appends a Thumbnail wired to the shared
 * commands. A final queued callback scrolls to the first added item and reports the files the
 * caller marked as failed. Both remove commands take selectedItemLock and reset the editor state
 * once no image stays open.
 */
using RegOpt;
using CommonUtil;
using Microsoft.Win32;
using Ellemex.GA;
using CalmeVan.UIControl;
using CalmeVan.Util;
using CalmeVan.Util.PlatformTest;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CalmeVan.Properties;
using CalmeVan.Act;
using System.Windows.Shell;
using CalmeVan.UIControl.CollageControl.Control;
using CalmeVan.Act.KeyEvent;
using EllemexWebEngine;
using System.Windows.Input.Manipulations;
using CalmeVan.UIControl.CollageControl;
using CalmeVan.UIControl.CollageControl.Util;
using CalmeVan.UIControl.CollageControl.View;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using CalmeVan.Resources;
using CalmeVan.Act.Util;
using CalmeVan.Act.OtherApp;
using System.Media;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using FileOp;
using DesignCommon.Util;
using ImageProcess;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using CommonUI;
using System.Xml.Linq;
using Ellemex.GA.Download;

namespace CalmeVan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
		private static IntPtr wicHandle = IntPtr.Zero;
        #region Add Thumbnail            
        /// <summary>
        /// Add Thumbnail and Tack area
        /// for source import function
        /// </summary>
        private void AddItem(IEnumerable<string> files, IList<string> failedFileNames)
        {
            // Exceptions raised while building the commands or queuing thumbnails are traced and
            // not rethrown, so the caller continues.
            try
            {
                // Removes every currently selected thumbnail, not only the one passed in; the
                // passed item only decides whether anything is removed and where the selection
                // moves next.
                ICommand removeItem = new GenericCommand(parameter =>
                {
                    lock (this.selectedItemLock)
                    {
                        Thumbnail thumb = parameter as Thumbnail;
                        if(thumb == null)
                        {
                            return;
                        }
                        // A parameter that is no longer in the list gives -1, so nothing is
                        // removed and only the empty-list cleanup below can run.
                        int itemIndex = this.ListThumbnail.Items.IndexOf(parameter);
                        if (itemIndex >= 0)
                        {
                            this.CurrentSelectedImage = "";
                            this.SourceImageName = "";
                            this.ImageModification.ResetAdjustments();
                            int itemCount = this.ListThumbnail.Items.Count;
                            int selItemCount = this.ListThumbnail.SelectedItems.Count;
                            // The selection is copied before SelectedIndex is changed, because
                            // setting SelectedIndex replaces the live SelectedItems with a single
                            // item.
                            List<Thumbnail> selItems = new List<Thumbnail>(this.ListThumbnail.SelectedItems.Count);
                            selItems.AddRange(this.ListThumbnail.SelectedItems.OfType<Thumbnail>());
                            
                            // When some items stay unselected, the selection moves to the nearest
                            // unselected one, searching forward first and then backward. Example:
                            // with items A B C D, B and C selected and B clicked, the forward
                            // search skips C and selects D at index 3; after removal A and D
                            // remain, with D selected.
                            if (itemCount > selItemCount)
                            {
                                bool selItemChanged = false;
                                var allItems = this.ListThumbnail.Items.OfType<Thumbnail>().ToList();

                                for (int i = itemIndex + 1; i < itemCount; i++)
                                {
                                    if (!selItems.Contains(this.ListThumbnail.Items[i] as Thumbnail))
                                    {
                                        selItemChanged = true;
                                        this.ListThumbnail.SelectedIndex = i;
                                        break;
                                    }
                                }
                                if (!selItemChanged)
                                {
                                    for (int i = itemIndex -1; i >= 0; i--)
                                    {
                                        if (!selItems.Contains(this.ListThumbnail.Items[i] as Thumbnail))
                                        {
                                            selItemChanged = true;
                                            this.ListThumbnail.SelectedIndex = i;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                
                                // Every item is selected, so the list will be emptied: this clears
                                // the filter choice, imports an empty name and resets the names
                                // and edit flags to the start state.
                                this.FilterListBox.SelectedIndex = -1;
                                this.Import("");
                                this.originalImageName = "";
                                this.SourceImageName = "";
                                this.TargetImageName = "";
                                this.hasChange = false;
                                this.ImageModification.IsImageEdited = false;
                                // Shows the first-open button by copying the window's own
                                // visibility value.
                                this.btnFirstOpen.Visibility = this.Visibility;
                                // In normal-size view the left image pane takes the full width and
                                // the right pane shrinks to zero.
                                if (this.imageViewMode == ImageViewMode.NormalSize)
                                {
                                    this.ImageGridLeft.Width = new GridLength(100, GridUnitType.Star);
                                    this.ImageGridRight.Width = new GridLength(0, GridUnitType.Star);
                                }
                            }
                            // When everything is selected the list is cleared in one call;
                            // otherwise the copied selection is removed item by item.
                            if(itemCount == selItemCount)
                            {
                                this.ListThumbnail.Items.Clear();
                            }
                            else
                            {
                                foreach(Thumbnail thumItem in selItems)
                                {
                                    this.ListThumbnail.Items.Remove(thumItem);
                                }
                            }
                        }
                        // The before, after and after-source image panes are cleared only once no
                        // thumbnail remains.
                        if (this.ListThumbnail.Items.Count <= 0)
                        {
                            this.ImageBefore.Clear();
                            this.ImageLater.Clear();
                            this.ImageLaterSource.Clear();
                        }
                    }
                });
                // Clears the whole list and resets the same editor state as removing the last
                // selection, whatever the parameter is.
                ICommand removeAll = new GenericCommand(parameter =>
                {
                    lock (this.selectedItemLock)
                    {
                        this.ImageModification.ResetAdjustments();

                        this.ListThumbnail.Items.Clear();
                        this.Import("");
                        this.originalImageName = "";
                        this.SourceImageName = "";
                        this.TargetImageName = "";
                        this.CurrentSelectedImage = "";
                        this.FilterListBox.SelectedIndex = -1;
                        this.hasChange = false;
                        this.ImageModification.IsImageEdited = false;
                        this.btnFirstOpen.Visibility = this.Visibility;
                        if (this.imageViewMode == ImageViewMode.NormalSize)
                        {
                            this.ImageGridLeft.Width = new GridLength(100, GridUnitType.Star);
                            this.ImageGridRight.Width = new GridLength(0, GridUnitType.Star);
                        }
                        if (this.ListThumbnail.Items.Count <= 0)
                        {
                            this.ImageBefore.Clear();
                            this.ImageLater.Clear();
                            this.ImageLaterSource.Clear();
                        }
                    }
                });
                // Opens the thumbnail's file in the editor under a wait cursor; any parameter that
                // is not a Thumbnail is ignored.
                ICommand open = new GenericCommand(parameter =>
                {
                    if(parameter is Thumbnail thumb)
                    {
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        this.ImageModification.ResetAdjustments();
                        string fileName = thumb.FileName;
                        // Re-imports only when nothing is open yet or the two names map to
                        // different results through OpenSourceImageName. Otherwise the already
                        // imported source is reused and only the state below is reset.
                        if (this.originalImageName == "" || this.OpenSourceImageName(this.originalImageName) != this.OpenSourceImageName(fileName))
                        {
                            this.Import(fileName);
                            this.originalImageName = fileName;
                        }
                        this.ImageBefore.Source = this.Source;
                        this.btnFirstOpen.Visibility = Visibility.Collapsed;
                        this.CurrentSelectedImage = fileName;
                        this.FilterListBox.SelectedIndex = -1;
                        this.hasChange = false;
                        this.ImageModification.IsImageEdited = false;
                        //force export filename setting ui reset.
                        this.SourceImageName = "";
                        Mouse.OverrideCursor = null;

                        // Sends an analytics event carrying the current file's extension after the
                        // image is opened.
                        GA.SendEvent(GAConst.SessionCategory, GAConst.ActionImageOpenNew, CurrentSelectedFileExt, null);
                    }
                });
                Thumbnail firstItem = null;
                int index = 0;
                // Paths already in the list are matched without regard to case and skipped.
                foreach (string file in files)
                {
                    var item = this.ListThumbnail.Items
                        .OfType<Thumbnail>().Where(i => { return i.FileName.Equals(file, StringComparison.OrdinalIgnoreCase); }).FirstOrDefault();

                    if (item != null)
                    {
                        continue;
                    }

                    #region HEIC Logic
                    byte[] byteThumb = null;
                    // The thumbnail bytes at size 72 are fetched before the callback is queued,
                    // and the callback captures them.
                    ImageProcess.ImageProcess.GetThumbnail(file, ref byteThumb, 72);
                    #endregion
                    // Decoding and insertion are queued to the window dispatcher because
                    // ListThumbnail.Items belongs to the UI thread.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        heicImageLoadFailed = false;
                        try
                        {
                            #region HEIC Logic
                            BitmapImage bitmapImage = new BitmapImage();
                            bitmapImage.BeginInit();
                            bitmapImage.StreamSource = new MemoryStream(byteThumb);
                            bitmapImage.EndInit();
                            #endregion

                            Thumbnail temp = new Thumbnail
                            {
                                FileName = file,
                                BitmapImage = bitmapImage,
                                RemoveItem = removeItem,
                                RemoveAll = removeAll,
                                Open = open
                            };
                            this.ListThumbnail.Items.Add(temp);
                            // firstItem records the first thumbnail that decoded successfully, so
                            // the final callback can scroll to it.
                            if (firstItem == null)
                            {
                                firstItem = temp;
                            }
                            index++;
                        }
                        catch (Exception ex)
                        {
                            // A dialog appears only when a single file is being imported. HEIC
                            // files open it with true, files WIC_IsRawFile accepts open it with
                            // false, and other formats are only traced.
                            if (files.Count() == 1)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (AlmeLin.EllemexWICProxy.WIC_IsHEICFile(file))
                                    {
                                        HEICExtensionDialog heicdialog = new HEICExtensionDialog(true);
                                        heicdialog.Owner = this;
                                        heicdialog.ShowDialog();
                                    }
                                    else if (AlmeLin.EllemexWICProxy.WIC_IsRawFile(file))
                                    {
                                        HEICExtensionDialog heicdialog = new HEICExtensionDialog(false);
                                        heicdialog.Owner = this;
                                        heicdialog.ShowDialog();
                                    }
                                }));
                            }
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }));
                }
                // This callback is queued after all the per-file callbacks at the same priority,
                // so it runs once they have finished and firstItem is set.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (firstItem != null)
                    {
                        this.ListThumbnail.ScrollIntoView(firstItem);
                    }
                    // Exactly one failed name shows a single message containing it. Two or more
                    // open a dialog with the count and the list. None shows nothing.
                    if (failedFileNames.Count == 1)
                    {
                        MessageBox.Show(string.Format(CalmeVan.Resources.Strings.IDS_OPEN_FILE_FAILED, failedFileNames.First()), 1);
                        return;
                    }
                    if (failedFileNames.Count > 0)
                    {
                        ImportFilesFailedDialog.Show(string.Format(CalmeVan.Resources.Strings.IDS_IMPORTFILE_RESULT, failedFileNames.Count), failedFileNames);
                    }
                }));
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
        #endregion
    }
}
