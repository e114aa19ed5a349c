/*
 * Holds the bindable state of one tag in a tree of tags: its selection and checkbox flags, the
 * files that carry the tag, and the file currently picked for preview. Changes go out through
 * PropertyChanged so that WPF bindings refresh, and setting SelectedItem also refreshes the
 * preview and the first/last navigation flags. The preview is rebuilt on every read of
 * SelectedImage, which loads the file from disk and, except for HEIC files, re-encodes it upright
 * through GetRotatedImage. Checking the box through SetCheckBoxSelected also tells the main window
 * that the selection changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace BraveRex
{
    public class AITagBase: INotifyPropertyChanged
    {
        public bool IsResult { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public virtual string DisplayString { get; }

        public virtual int Level { get; set; }
        public TagType TagType { get; set; }
        public virtual bool IsCheckBoxSelected { get; set; }
        protected bool isCheckBoxSelected;
        private bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // IsSelected is raised only on a real change, so setting the same value twice
                // sends no event.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        protected TagFile selectedItem;
        public TagFile SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    // SelectedImage, IsNotFirstSelected and IsNotLastSelected are computed from
                    // selectedItem and have no setters, so their names are raised here for
                    // bindings to re-read them.
                    this.OnPropertyChanged("SelectedItem", "SelectedImage", "IsNotFirstSelected", "IsNotLastSelected");
                }
            }
        }

        public bool IsNotFirstSelected
        {
            get
            {
                // With an empty list, FirstOrDefault gives null, so a null selection counts as the
                // first item and the result is false.
                return this.selectedItem != this.files.FirstOrDefault();
            }
        }

        public bool IsNotLastSelected
        {
            get
            {
                return this.selectedItem != this.files.LastOrDefault();
            }
        }

        /// <summary>
        /// Loads the file through GDI+, applies the EXIF orientation tag so the pixels are upright,
        /// and returns them re-encoded as JPEG. Any exception returns null instead of throwing.
        /// </summary>
        public byte[] GetRotatedImage(string fileName)
        {
            MemoryStream ms = new MemoryStream();
            Image image = null;
            try
            {
                image = Image.FromFile(fileName);

                if (Array.IndexOf(image.PropertyIdList, 274) > -1)  //274 is the ID of the orientation property.
                {
                    var orientation = (int)image.GetPropertyItem(274).Value[0];  // value get from orientation eg: 6

                    // Values 1 to 8 map to the EXIF transforms; for example, 6 is undone by a 90°
                    // clockwise rotation. A value of 1, or any value outside the range, leaves the
                    // image as it is.
                    switch (orientation)
                    {
                        case 1:
                            break;
                        case 2:
                            image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                            break;
                        case 3:
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 4:
                            image.RotateFlip(RotateFlipType.Rotate180FlipX);
                            break;
                        case 5:
                            image.RotateFlip(RotateFlipType.Rotate90FlipX);
                            break;
                        case 6:
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 7:
                            image.RotateFlip(RotateFlipType.Rotate270FlipX);
                            break;

                        case 8:
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                }

                using (Bitmap bmp = new Bitmap(image))
                {
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            catch (Exception)
            {
                ms = null;
                return null;
            }
            finally
            {
                // The finally block runs on both the success path and the null-returning path, so
                // the file that Image.FromFile keeps locked is released either way.
                if (image != null)
                {
                    image.Dispose();
                }
            }

            return ms.ToArray();
        }

        public System.Windows.Media.Imaging.BitmapImage SelectedImage
        {
            get          
            {
                if (this.SelectedItem != null)
                {
                    try
                    {
                        var extension = Path.GetExtension(this.selectedItem.FilePath);

                        System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
                        image.BeginInit();
                        // OnLoad decodes the whole stream during EndInit, so the MemoryStream is
                        // not needed afterwards and Freeze can make the image immutable and usable
                        // from other threads.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        // HEIC files skip the GDI+ rotation and go to the WPF decoder as raw
                        // bytes. The comparison ignores case, so ".HEIC" also matches.
                        if (string.Compare(extension, ".heic", true) == 0)
                        {
                            image.StreamSource = new MemoryStream(File.ReadAllBytes(this.selectedItem.FilePath));
                        }
                        else
                        {
                            image.StreamSource = new MemoryStream(this.GetRotatedImage(this.selectedItem.FilePath));
                        }
                        image.EndInit();
                        image.Freeze();

                        return image;
                    }
                    catch(Exception)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public ParentAITag Parent { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected ObservableCollection<TagFile> files;
        public ObservableCollection<TagFile> Files
        {
            get
            {
                // The collection is created on first read, so this getter never returns null.
                if (files == null)
                {
                    files = new ObservableCollection<TagFile>();
                }
                return files;
            }
            set
            {
                files = value;
                this.OnPropertyChanged("Files");          
            }
        }

        public bool IsExpanded { get; set; }

        public virtual bool IsCategory { get; }

        List<AITag> childTags = new List<AITag>();
        public List<AITag> ChildTags
        {
            get
            {
                return childTags;
            }
            set
            {
                childTags = value;
            }
        }

        public void SetCheckBoxSelected(bool isChecked)
        {
            if (isCheckBoxSelected != isChecked)
            {
                // Writes the protected field rather than the IsCheckBoxSelected property, then
                // notifies bindings. If the main window is a MainWindow, it also calls
                // SelectChanged. An unchanged value does nothing.
                isCheckBoxSelected = isChecked;
                OnPropertyChanged("IsCheckBoxSelected");
                MainWindow window = Application.Current.MainWindow as MainWindow;
                if (window != null)
                {
                    window.SelectChanged();
                }
            }
        }

        public void OnPropertyChanged(params string[] properties)
        {
            // Copying the handler to a local keeps it from turning null between the check and the
            // calls if a listener unsubscribes. One event is raised per name, in order.
            var h = this.PropertyChanged;
            if (h != null)
            {
                foreach (var property in properties)
                {
                    h(this, new System.ComponentModel.PropertyChangedEventArgs(property));
                }
            }
        }
    }
}
