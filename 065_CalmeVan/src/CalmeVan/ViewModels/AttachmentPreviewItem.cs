/*
 * Holds the view-model for one item laid over the edited image, together with the records of its
 * undo history. Position and size are kept twice: as pixel offsets and display size, and as ratios
 * of mainWindow.ImageLater's current width and height, so ParentSizeChanged can rebuild the pixel
 * values after a resize. An edit is recorded in steps. StartAction stores UndoProperty entries
 * holding old values, the caller then changes the properties, and EndAction reads the current
 * values by reflection. If anything differs, EndAction keeps the step in undoActions and registers
 * it with ImageEditHelper.AddEditOperation. Undo and Redo walk that list through index and end by
 * re-deriving pixels from the ratios.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace CalmeVan.ViewModels
{
    /// <summary>
    /// One recorded change. Type picks how Undo and Redo replay it, and PropertyName names a public
    /// property of the item for PropertyChanged entries. LayerIndex holds the collection position
    /// for move entries and is -1 when unused.
    /// </summary>
    public class UndoProperty
    {
        public UndoType Type { get; set; }
        public string PropertyName { get; set; }
        public object OldValue { get; set; }
        public object NewValue { get; set; }

        public int LayerIndex { get; set; }
        
        public UndoProperty(UndoType type, string propertyName, object oldValue, object newValue, int layerIndex = -1)
        {
            this.Type = type;
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.LayerIndex = layerIndex;
        }

        // Callers that record a change before it is made give the old value alone.
        public UndoProperty(UndoType type, string propertyName, object oldValue)
            : this(type, propertyName, oldValue, null)
        {
        }
    }

    /// <summary>
    /// Groups the UndoProperty entries that one undo or redo step replays together, in the order
    /// they were added.
    /// </summary>
    public class UndoAction
    {
        private List<UndoProperty> propertyChangeList = new List<UndoProperty>();
        
        public void Add(UndoType type, string propName, object oldVal, object newVal, int layerIndex = -1)
        {
            propertyChangeList.Add(new UndoProperty(type, propName, oldVal, newVal, layerIndex));
        }

        public UndoProperty GetProperty(int index)
        {
            // An index past the end yields null instead of throwing.
            if (index >= propertyChangeList.Count)
                return null;

            return propertyChangeList[index];
        }

        public int PropertyCount()
        {
            return propertyChangeList.Count;
        }
    }

    /// <summary>
    /// Base class for overlay items. Subclasses fill in the empty virtual hooks and may override
    /// IsTextEdit, which is false here.
    /// </summary>
    public class AttachmentPreviewItem : System.ComponentModel.INotifyPropertyChanged
    {
        public string Category { get; set; }

        public virtual bool IsTextEdit
        {
            get { return false; }
        }

        /// <summary>
        /// Snapshot taken by SaveOriginalValue and written back by Reset.
        /// </summary>
        private double originalRotationValue;
        private double originalDisplayWidth;
        private double originalDisplayHeight;
        private double originalWidthRatio;
        private double originalHeightRatio;
        private double originalLeftImageOffset;
        private double originalTopImageOffset;
        private double originalLeftRatio;
        private double originalTopRatio;

        private ImageSource imageSource;
        public ImageSource ImageSource
        {
            set
            {
                // The change event is raised only when the reference actually differs.
                if (imageSource != value)
                {
                    imageSource = value;
                    ReportPropertyChanged("ImageSource");
                }
            }
            get { return imageSource; }
        }
        
        public int LayerNumber 
        {
            get { return layerNumber; }
        }

        public double Width { get; set; }
        public double Height { get; set; }

        private double displayWidth;
        public double DisplayWidth
        {
            set
            {
                // The UpdatedOffsetX hook runs before listeners are notified, and only when the
                // value really changes.
                if (displayWidth != value)
                {
                    displayWidth = value;
                    UpdatedOffsetX();
                    ReportPropertyChanged("DisplayWidth");
                }
            }
            get { return displayWidth; }
        }
        
        private double displayHeight;
        public double DisplayHeight
        {
            set
            {
                if (displayHeight != value)
                {
                    displayHeight = value;
                    UpdatedOffsetY();
                    ReportPropertyChanged("DisplayHeight");
                }
            }
            get { return displayHeight; }
        }
        
        private double leftImageOffset;
        public double LeftImageOffset
        {
            set
            {
                if (leftImageOffset != value)
                {
                    leftImageOffset = value;
                    UpdatedOffsetX();
                    ReportPropertyChanged("LeftImageOffset");
                }
                // This runs on every assignment, even one that changes nothing, so
                // LeftWindowOffset follows the layer's own offset. For example, an item at 30 on a
                // layer at 100 gets 130. With no ImageLater the window offset keeps its old value.
                if (mainWindow.ImageLater != null)
                {
                    LeftWindowOffset = leftImageOffset + mainWindow.ImageLater.LeftImageOffset;
                }
            }
            get { return leftImageOffset; }
        }

        private double topImageOffset;
        public double TopImageOffset
        {
            set
            {
                if (topImageOffset != value)
                {
                    topImageOffset = value;
                    UpdatedOffsetY();
                    ReportPropertyChanged("TopImageOffset");
                }
                // As with the left offset, the window offset is recomputed on every assignment
                // whenever ImageLater exists.
                if (mainWindow.ImageLater != null)
                {
                    TopWindowOffset = topImageOffset + mainWindow.ImageLater.TopImageOffset;
                }
            }
            get { return topImageOffset; }
        }
        
        private double rotationValue;
        public double RotationValue
        {
            set
            {
                if (rotationValue != value)
                {
                    rotationValue = value;
                    ReportPropertyChanged("RotationValue");
                }
            }
            get
            {
                return rotationValue;
            }
        }
        
        private bool isSelected;
        public bool IsSelected 
        { 
            set 
            { 
                if(isSelected != value)
                { 
                    isSelected = value;
                    // SelectUpdated receives the new selection state before listeners see
                    // IsSelected change.
                    if (isSelected)
                    {
                        SelectUpdated(true);
                    }
                    else
                    {
                        SelectUpdated(false);
                    }
                    ReportPropertyChanged("IsSelected");
                }
            } 
            get 
            { 
                return isSelected; 
            } 
        }


        /// <summary>
        /// LeftRatio and TopRatio hold the offsets, and WidthRatio and HeightRatio the display
        /// sizes, as fractions of ImageLater's current width and height. They are plain
        /// auto-properties, so setting them changes no pixel value until ParentSizeChanged runs.
        /// </summary>
        public double LeftRatio { get; set; }

        public double TopRatio { get; set; }

        public double WidthRatio { get; set; }

        public double HeightRatio { get; set; }

        /// <summary>
        /// The item offset plus ImageLater's offset, kept current by the offset setters.
        /// </summary>
        public double LeftWindowOffset { get; set; }

        public double TopWindowOffset { get; set; }

        public ICommand DeleteItemCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand PasteCommand { get; set; }
        public ICommand ToFrontCommand { get; set; }
        public ICommand ToBackCommand { get; set; }

        /// <summary>
        /// Field initialisers run before either constructor body, and both constructors read
        /// AttachmentViewModel from this field straight away. The as-cast leaves the field null
        /// when the application's main window is of another type.
        /// </summary>
        protected MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

        /// <summary>
        /// undoActions is this item's history, and index points at the last applied action, with -1
        /// meaning none. undoPropertys holds the pending entries between StartAction and EndAction.
        /// </summary>
        private List<UndoAction> undoActions = new List<UndoAction>();
        private List<UndoProperty> undoPropertys = new List<UndoProperty>();
        protected int index = -1;
        private int layerNumber = -1;

        public AttachmentPreviewItem(bool bAddUndo = true)
        {
            DeleteItemCommand = mainWindow.AttachmentViewModel.DeleteItemCommand;
            CopyCommand = mainWindow.AttachmentViewModel.CopyCommand;
            PasteCommand = mainWindow.AttachmentViewModel.PasteCommand;

            ToFrontCommand = mainWindow.AttachmentViewModel.ToFrontCommand;
            ToBackCommand = mainWindow.AttachmentViewModel.ToBackCommand;

            // A new item's history starts with a Create step at index 0, so undoing it removes the
            // item from the collection.
            if (bAddUndo)
            {
                UndoAction action = new UndoAction();
                action.Add(UndoType.Create, "", "", "", -1);
                undoActions.Add(action);
                index++;

                AttachmentOperation layer = new AttachmentOperation();
                layer.Items.Add(this);
                ImageEditHelper.AddEditOperation(layer);
            }
                
            // This runs whether or not history was recorded. The snapshot takes the values set so
            // far, which are all still at their defaults here.
            SaveOriginalValue();
        }

        public AttachmentPreviewItem(AttachmentPreviewItem previewItem, bool isNewItem = true)
        {
            // Copying through the setters fires change events and the offset hooks. The offset
            // setters also refresh the window offsets from ImageLater.
            RotationValue = previewItem.RotationValue;
            DisplayWidth = previewItem.DisplayWidth;
            DisplayHeight = previewItem.DisplayHeight;
            WidthRatio = previewItem.WidthRatio;
            HeightRatio = previewItem.HeightRatio;
            LeftImageOffset = previewItem.LeftImageOffset;
            TopImageOffset = previewItem.TopImageOffset;
            LeftRatio = previewItem.LeftRatio;
            TopRatio = previewItem.TopRatio;
            Width = previewItem.Width;
            Height = previewItem.Height;
            
            DeleteItemCommand = mainWindow.AttachmentViewModel.DeleteItemCommand;
            CopyCommand = mainWindow.AttachmentViewModel.CopyCommand;
            PasteCommand = mainWindow.AttachmentViewModel.PasteCommand;

            ToFrontCommand = mainWindow.AttachmentViewModel.ToFrontCommand;
            ToBackCommand = mainWindow.AttachmentViewModel.ToBackCommand;

            // When isNewItem is false, no Create step is recorded, index stays -1 and no snapshot
            // is taken, so Reset does nothing until an action is ended.
            if (isNewItem)
            {
                UndoAction action = new UndoAction();
                action.Add(UndoType.Create, "", "", "", -1);
                undoActions.Add(action);
                index++;

                AttachmentOperation layer = new AttachmentOperation();
                layer.Items.Add(this);
                ImageEditHelper.AddEditOperation(layer);

                SaveOriginalValue();
            }
        }

        public virtual void Undo()
        {
            // Replays the action at index and then steps back, so index must be 0 or more on
            // entry. The entries are reversed in list order.
            UndoAction action = undoActions[index--];
            for (int i = 0; i < action.PropertyCount(); i++)
            {
                UndoProperty property = action.GetProperty(i);
                UndoType type = property.Type;
                string propName = property.PropertyName;
                object oldVal = property.OldValue;
                object newVal = property.NewValue;
                int layerIndex = property.LayerIndex;

                switch (type)
                {
                    case UndoType.Create:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Remove(this);
                        break;
                    // Undoing a delete appends the item at the end of the collection, not at its
                    // old position.
                    case UndoType.Delete:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Add(this);
                        break;
                    case UndoType.PropertyChanged:
                        // Reflection finds the public property by name and assigns the old value
                        // through its setter, so events and hooks fire just as they do for a user
                        // change.
                        this.GetType().GetProperty(propName).SetValue(this, oldVal);
                        break;
                    case UndoType.MoveToFront:
                    case UndoType.MoveToBack:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Remove(this);
                        // The item has just been taken out, so a recorded position equal to the
                        // new Count appends it. A position outside 0 to Count leaves the item
                        // removed.
                        if (layerIndex >= 0 && layerIndex <= mainWindow.AttachmentViewModel.AttachmentPreviewItems.Count)
                            mainWindow.AttachmentViewModel.AttachmentPreviewItems.Insert(layerIndex, this);
                        break;
                }
            }

            double w = mainWindow.ImageLater.CurrentWidth;
            double h = mainWindow.ImageLater.CurrentHeight;
            
            // Pixel offsets and sizes are rebuilt from the ratios at the layer's current size, so
            // restored ratio values win over restored pixel values.
            ParentSizeChanged(w, h);
        }

        public virtual void Redo()
        {
            // Steps forward first, so index must be below undoActions.Count - 1 on entry.
            UndoAction action = undoActions[++index];
            for (int i = 0; i < action.PropertyCount(); i++)
            {
                UndoProperty property = action.GetProperty(i);
                UndoType type = property.Type;
                string propName = property.PropertyName;
                object oldVal = property.OldValue;
                object newVal = property.NewValue;
                int layerIndex = property.LayerIndex;
                
                switch (type)
                {
                    case UndoType.Create:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Add(this);
                        break;
                    case UndoType.Delete:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Remove(this);
                        break;
                    case UndoType.PropertyChanged:
                        this.GetType().GetProperty(propName).SetValue(this, newVal);
                        break;
                    // Redoing a move ignores the recorded LayerIndex: moving to the back means
                    // position 0, and moving to the front means the end of the collection.
                    case UndoType.MoveToBack:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Remove(this);
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Insert(0, this);
                        break;
                    case UndoType.MoveToFront:
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Remove(this);
                        mainWindow.AttachmentViewModel.AttachmentPreviewItems.Add(this);
                        break;
                }
            }

            double w = mainWindow.ImageLater.CurrentWidth;
            double h = mainWindow.ImageLater.CurrentHeight;

            ParentSizeChanged(w, h);
        }        

        public virtual void StartAction(List<UndoProperty> values)
        {
            // A pending list that starts with a Text property is committed as its own step first.
            // A text edit still open when the next action starts is therefore kept rather than
            // cleared.
            if (undoPropertys.Count > 0 && undoPropertys.ElementAt(0).PropertyName == "Text") EndAction(true);

            undoPropertys.Clear();

            undoPropertys.AddRange(values);
        }

        /// <summary>
        /// Turns the pending entries into one history step. Entries of any type other than
        /// PropertyChanged are kept as given and always count as a change. For PropertyChanged
        /// entries, the current property value becomes the new value. The step counts as changed
        /// only if the text forms differ; for example, an old 0.0 and a current 0 both print "0"
        /// and nothing is recorded. The pending list is cleared whether or not a step is kept.
        /// </summary>
        public bool EndAction(bool isSingle = true)
        {
            bool changed = false;

            UndoAction action = new UndoAction();
            foreach (UndoProperty up in undoPropertys)
            {
                UndoType type = up.Type;

                if (type != UndoType.PropertyChanged)
                {
                    action.Add(type, up.PropertyName, up.OldValue, up.NewValue, up.LayerIndex);
                    changed = true;
                    continue;
                }
                
                object oldVal = up.OldValue;
                System.Reflection.PropertyInfo propInfo = this.GetType().GetProperty(up.PropertyName);

                object val = propInfo.GetValue(this);
                action.Add(type, up.PropertyName, oldVal, val);

                if (val.ToString() != oldVal.ToString()) changed = true;
            }

            if (changed)
            {
                // A new step discards any redo tail. For example, with 5 actions and index 2, the
                // entries at 3 and 4 are removed, the new step is appended and index becomes 3.
                if (index < undoActions.Count - 1)
                    undoActions.RemoveRange(index + 1, undoActions.Count - index - 1);
                
                undoActions.Add(action);
                index = undoActions.Count - 1;

                // Only a single step is registered with ImageEditHelper. With isSingle false, the
                // step is kept in this item's history alone.
                if (isSingle)
                {
                    AttachmentOperation layer = new AttachmentOperation();
                    layer.Items.Add(this);
                    ImageEditHelper.AddEditOperation(layer);
                }
            }

            undoPropertys.Clear();

            return changed;
        }

        public virtual void Reset()
        {
            // An item with no applied history is left untouched. Otherwise index returns to -1
            // while undoActions is kept, so the next EndAction removes the whole list from
            // position 0 before adding its step.
            if (index != -1)
            {
                index = -1;
                RotationValue = originalRotationValue;
                DisplayWidth = originalDisplayWidth;
                DisplayHeight = originalDisplayHeight;
                WidthRatio = originalWidthRatio;
                HeightRatio = originalHeightRatio;
                LeftImageOffset = originalLeftImageOffset;
                TopImageOffset = originalTopImageOffset;
                LeftRatio = originalLeftRatio;
                TopRatio = originalTopRatio;
                RotationValue = originalRotationValue;
            }
        }

        public virtual void SaveOriginalValue()
        {
            originalRotationValue = RotationValue;
            originalDisplayWidth = DisplayWidth;
            originalDisplayHeight = DisplayHeight;
            originalWidthRatio = WidthRatio;
            originalHeightRatio = HeightRatio;
            originalLeftImageOffset = LeftImageOffset;
            originalTopImageOffset = TopImageOffset;
            originalLeftRatio = LeftRatio;
            originalTopRatio = TopRatio;
            originalRotationValue = RotationValue;
        }

        /// <summary>
        /// Empty hooks for subclasses. ParentSizeChanged calls SetCenterPosition when the item has
        /// no size, IsSelected calls SelectUpdated, and the size and offset setters call the
        /// UpdatedOffset pair.
        /// </summary>
        public virtual void SetCenterPosition()
        {
        }

        public virtual void SelectUpdated(bool isSelected)
        {
        }
        
        public virtual void UpdatedOffsetX()
        {
        }

        public virtual void UpdatedOffsetY()
        {
        }

        /// <summary>
        /// Sets the pixel values and derives the ratios from them; for example, a left of 50 on a
        /// layer 500 wide gives a LeftRatio of 0.1. A layer size of 0 gives infinite or NaN ratios.
        /// </summary>
        public virtual void Update(double left, double top, double width, double height)
        {
            LeftImageOffset = left;
            TopImageOffset = top;
            LeftRatio = LeftImageOffset / mainWindow.ImageLater.CurrentWidth;
            TopRatio = TopImageOffset / mainWindow.ImageLater.CurrentHeight;
            
            DisplayHeight = height;
            DisplayWidth = width;            
            WidthRatio = DisplayWidth / mainWindow.ImageLater.CurrentWidth;
            HeightRatio = DisplayHeight / mainWindow.ImageLater.CurrentHeight;
        }

        /// <summary>
        /// Changes only the pixel values, while the ratios keep their last committed values. The
        /// next ParentSizeChanged, including the one after Undo or Redo, returns the item to those
        /// ratios.
        /// </summary>
        public virtual void UpdatePreview(double left, double top, double width, double height)
        {
            LeftImageOffset = left;
            TopImageOffset = top;
            DisplayHeight = height;
            DisplayWidth = width;
        }

        public virtual void ParentSizeChanged(double w, double h)
        {
            // An item with no size yet has nothing to scale, so the SetCenterPosition hook places
            // it instead.
            if (DisplayWidth == 0 || DisplayHeight == 0)
            {
                SetCenterPosition();
                return;
            }
            
            // For example, a LeftRatio of 0.1 and a WidthRatio of 0.25 on a layer 800 pixels wide
            // give an offset of 80 and a width of 200.
            LeftImageOffset = LeftRatio * w;
            TopImageOffset = TopRatio * h;
            DisplayHeight = h * HeightRatio;
            DisplayWidth = w * WidthRatio;
        }

        /// <summary>
        /// Resizes by a pixel delta, refusing any result under 20 pixels on either side and
        /// returning false without changing anything. With isKeepRatio the y delta is ignored and
        /// the height follows the width, so 100x50 grown by x = 20 becomes 120x60. The height is
        /// computed first because it needs the old width.
        /// </summary>
        public virtual bool Scale(double x, double y, bool isKeepRatio)
        {
            if (isKeepRatio)
            {
                if ((DisplayHeight * (DisplayWidth + x) / DisplayWidth >= 20) && (DisplayWidth + x >= 20))
                {
                    DisplayHeight = DisplayHeight * (DisplayWidth + x) / DisplayWidth;
                    DisplayWidth = DisplayWidth + x;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if ((DisplayWidth + x >= 20) && (DisplayHeight + y) >= 20)
                {
                    DisplayWidth = DisplayWidth + x;
                    DisplayHeight = DisplayHeight + y;
                }
                else
                {
                    return false;
                }
            }
            
            WidthRatio = DisplayWidth / mainWindow.ImageLater.CurrentWidth;
            HeightRatio = DisplayHeight / mainWindow.ImageLater.CurrentHeight;
            return true;
        }

        public virtual bool Move(double xOffset, double yOffset, bool isMoveOutAllowed)
        {
            // Unless moving out is allowed, at least minWidth of the item must stay over the layer
            // horizontally, and minHeight vertically. That minimum is half the size capped at 20,
            // or the full half when the item is rotated. For example, an item 100 wide on a layer
            // 500 wide needs its new left above -80 and below 480.
            if (isMoveOutAllowed == false)
            {
                double minWidth = (DisplayWidth / 2 > 20 ? 20 : DisplayWidth / 2);
                double minHeight = (DisplayHeight / 2 > 20 ? 20 : DisplayHeight / 2);

                if (rotationValue != 0)
                {
                    minWidth = (DisplayWidth / 2);
                    minHeight = (DisplayHeight / 2);
                }

                // An axis is checked only when it moves, and all checks run before anything is
                // applied, so a rejected y move also cancels the x move.
                if (xOffset != 0)
                {
                    if (LeftImageOffset + xOffset >= mainWindow.ImageLater.CurrentWidth - minWidth ||
                        LeftImageOffset + xOffset + DisplayWidth <= minWidth)
                    {
                        return false;
                    }
                }

                if (yOffset != 0)
                {
                    if (TopImageOffset + yOffset >= mainWindow.ImageLater.CurrentHeight - minHeight ||
                        TopImageOffset + yOffset + DisplayHeight <= minHeight)
                    {
                        return false;
                    }
                }
            }

            if (xOffset != 0)
            {
                // The ratio is refreshed together with the offset, so a later ParentSizeChanged
                // keeps the moved position.
                LeftImageOffset = LeftImageOffset + xOffset;
                LeftRatio = LeftImageOffset / mainWindow.ImageLater.CurrentWidth;
            }

            if (yOffset != 0)
            {
                TopImageOffset = TopImageOffset + yOffset;
                TopRatio = TopImageOffset / mainWindow.ImageLater.CurrentHeight;
            }

            return true;
        }

        public void SetRoation(double dAngle)
        {
            RotationValue = dAngle;
        }

        /// <summary>
        /// Builds a BitmapImage from the caller's stream and records its pixel size in Width and
        /// Height. Returns null for a null stream, or when decoding throws, after tracing the
        /// exception.
        /// </summary>
        public BitmapImage CreateImageSource(Stream stream)
        {
            if (stream == null)
                return null;
            try
            {
                BitmapImage imageSource = null;
                imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.StreamSource = stream;
                imageSource.EndInit();
                this.Width = imageSource.PixelWidth;
                this.Height = imageSource.PixelHeight;

                return imageSource;
            }
            catch (Exception ex)
            {             
                MHStackTrace.Instance.Trace(ex);
            }
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when there are no
        /// subscribers. The setters pass names as literal strings, so renaming a property means
        /// updating its string too.
        /// </summary>
        public void ReportPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
