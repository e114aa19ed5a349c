/*
 * Holds the clip-art and text items layered over the edited image and the font names offered for
 * text, and carries out the edits on them: adding, rendering text to bitmaps, deleting, copying,
 * pasting, restacking and repositioning after the image changes. Text is measured and painted
 * through a native text engine handle that the constructor opens and Close releases. Most edits
 * reach the main window through Application.Current, switch it to single view, and record undo
 * data through StartAction and EndAction on the items, at times grouped in an AttachmentOperation
 * handed to ImageEditHelper. The commands wrap the same steps and take the target item as their
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Windows.Controls.Primitives;
using CalroRix;
using CalmeVan.Resources;
using CalmeVan.UIControl;
using CalmeVan.Utilities;
using EllemexWebEngine.NET;

namespace CalmeVan.ViewModels
{
    /// <summary>
    /// The order of AttachmentPreviewItems is the stacking order that the front and back operations
    /// change: moving to front appends an item, and moving to back inserts it at index 0.
    /// </summary>
    public class AttachmentViewModel
    {
        /// <summary>
        /// New items are appended, so the newest item is last. Removals and moves change this
        /// collection in place, so bound views see each change as it happens.
        /// </summary>
        public ObservableCollection<AttachmentPreviewItem> AttachmentPreviewItems
        {
            get { return attachmentPreviewItems; }
        }

        /// <summary>
        /// Filled once by the constructor. The backing object is a List&lt;string&gt;, and the
        /// constructor casts to that type in order to sort it.
        /// </summary>
        public IList<string> Fonts
        {
            get { return fonts; }
        }

        /// <summary>
        /// Native engine handle used for every text measure and paint in this class. Zero means it
        /// is not open, and Close sets it back to zero.
        /// </summary>
        private IntPtr textEngineHandle = IntPtr.Zero;
        /// <summary>
        /// A second engine handle, public, opened and closed together with textEngineHandle under
        /// the same zero-means-closed rule.
        /// </summary>
        public IntPtr textPositionEngineHandle = IntPtr.Zero;

        private ObservableCollection<AttachmentPreviewItem> attachmentPreviewItems = new ObservableCollection<AttachmentPreviewItem>();
        private IList<string> fonts = new List<string>();

        /// <summary>
        /// Looked up on every access. The methods below dereference it without a null check, so
        /// they need the application's main window to be a MainWindow.
        /// </summary>
        public MainWindow MainWindow
        {
            get { return Application.Current.MainWindow as MainWindow; }
        }

        /// <summary>
        /// Opens the engine and copies each font name by index into Fonts. It then drops a fixed
        /// list of names and sorts what remains with the default culture-aware string comparer.
        /// </summary>
        public AttachmentViewModel()
        {
            if (textEngineHandle == IntPtr.Zero)
            {
                textEngineHandle = TextEngineAPI.TE_OpenTextEngine();
                UInt64 count = TextEngineAPI.TE_GetFontFamilySize(textEngineHandle);
                for (ulong n = 0; n < count; n++)
                {
                    IntPtr ptr = TextEngineAPI.TE_GetFontNameByIndex(textEngineHandle, n);
                    // PtrToStringAuto copies the characters into a managed string, so the native
                    // buffer can be given back with TE_FreeString straight after.
                    string name = System.Runtime.InteropServices.Marshal.PtrToStringAuto(ptr);
                    Fonts.Add(name);
                    TextEngineAPI.TE_FreeString(textEngineHandle, ptr);
                }
                // List.Remove deletes only the first match and skips names that are absent, so a
                // listed font the engine does not report is simply ignored.
                foreach (string item in new string[] { "HoloLens MDL2 Assets", "MS Outlook", "MS Reference Specialty", "MT Extra", "Segoe MDL2 Assets", "Bookshelf Symbol 7", "Marlett", "Webdings", "Wingdings", "Wingdings 2", "Wingdings 3", "Symbol" })
                {
                    Fonts.Remove(item);
                }
                (Fonts as List<string>).Sort();
            }
            if (textPositionEngineHandle == IntPtr.Zero)
            {
                textPositionEngineHandle = TextEngineAPI.TE_OpenTextEngine();
            }
        }

        /// <summary>
        /// Each open handle is closed once and zeroed, so a second call does nothing. After Close,
        /// the text methods would pass a zero handle to the engine.
        /// </summary>
        public void Close()
        {
            if (textEngineHandle != IntPtr.Zero)
            {
                TextEngineAPI.TE_CloseTextEngine(textEngineHandle);
                textEngineHandle = IntPtr.Zero;
            }
            if (textPositionEngineHandle != IntPtr.Zero)
            {
                TextEngineAPI.TE_CloseTextEngine(textPositionEngineHandle);
                textPositionEngineHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Set to true by AddClipArt, AddText and DeleteItemCommand, and cleared only by Reset.
        /// </summary>
        public bool IsEdited
        {
            get;
            set;
        }

        /// <summary>
        /// Clipboard slot. It holds an item built from the source when the copy is made, and each
        /// paste constructs a fresh item from it, so one copy can be pasted many times.
        /// </summary>
        public AttachmentPreviewItem CopyAttachmentPreviewItem { get; set; }

        /// <summary>
        /// Drops clip art with its top-left corner at the given point and its own display size. No
        /// undo entry is recorded here, unlike the overload below. Every selection is cleared
        /// first, so the new item ends up as the only selected one.
        /// </summary>
        public void AddClipArt(ClipArt clipArt, Point point)
        {
            // Without a loaded source image there is nothing to attach to, so the call returns
            // before changing the view.
            if (string.IsNullOrEmpty(MainWindow.SourceImageName)) return;
            MainWindow.SetAfterImage(ImageEditType.None);
            // The flag is raised only when the view was in two-image mode before the switch to
            // single view.
            if (MainWindow.ImageViewMode == ImageViewMode.TwoImage)
            {
                MainWindow.IsAutoSwithView = true;
            }
            MainWindow.SwitchToSingleView();
            ClipArtPreviewItem item = new ClipArtPreviewItem(clipArt, true);
            // Clearing IsSelected changes item properties, not the collection, so enumerating the
            // lazy Where query here does not throw.
            foreach (AttachmentPreviewItem attachment in AttachmentPreviewItems.Where(item1 => item1.IsSelected))
            {
                attachment.IsSelected = false;
            }
            item.Update(point.X, point.Y, item.DisplayWidth, item.DisplayHeight);
            AttachmentPreviewItems.Add(item);
            item.IsSelected = true;
            // Called only in this overload; the others do not clear the adorner rectangle.
            MainWindow.ImageLater.CleanAdornRect();
            IsEdited = true;
        }

        /// <summary>
        /// Adds clip art and records it for undo. If the first selected item is clip art, it is
        /// replaced: the new item is centred on it, except for frames and vignettes, and the old
        /// item is removed. Creation and deletion go into one AttachmentOperation, so they are
        /// recorded as a single edit. Example: selected item at (100, 50) sized 200×100 has its
        /// centre at (200, 100), so a new 80×40 item lands at (160, 80).
        /// </summary>
        public void AddClipArt(ClipArt clipArt)
        {
            if (string.IsNullOrEmpty(MainWindow.SourceImageName)) return;
            MainWindow.SetAfterImage(ImageEditType.None);
            if (MainWindow.ImageViewMode == ImageViewMode.TwoImage)
            {
                MainWindow.IsAutoSwithView = true;
            }
            MainWindow.SwitchToSingleView();
            ClipArtPreviewItem item = new ClipArtPreviewItem(clipArt, false);

            // Only the first selected item in stacking order is replaced or deselected. Any other
            // selected items keep their selection.
            AttachmentPreviewItem selectedAttachment = AttachmentPreviewItems.FirstOrDefault(item1 => item1.IsSelected);

            // The Create entry is recorded on the new item before it joins the collection, and the
            // item goes into the same operation as any deletion below.
            List<UndoProperty> undos = new List<UndoProperty>();
            undos.Add(new UndoProperty(UndoType.Create, "", "", "", -1));
            item.StartAction(undos);
            item.EndAction(false);
            AttachmentOperation op = new AttachmentOperation();
            op.Items.Add(item);
            if (selectedAttachment != null && selectedAttachment is ClipArtPreviewItem)
            {
                // The category is compared case-insensitively against the resource strings. Frames
                // and vignettes keep the position their constructor gave them.
                if (string.Compare(item.Category, Strings.IDS_FRAMES, StringComparison.OrdinalIgnoreCase) != 0
                    && string.Compare(item.Category, Strings.IDS_VIGNETTES, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    double x = selectedAttachment.LeftImageOffset + selectedAttachment.DisplayWidth / 2;
                    double y = selectedAttachment.TopImageOffset + selectedAttachment.DisplayHeight / 2;

                    item.Update(x - item.DisplayWidth / 2, y - item.DisplayHeight / 2, item.DisplayWidth, item.DisplayHeight);
                }
                // The replaced item is removed before its Delete entry is recorded, the same order
                // DeleteSelectedClipArt uses.
                AttachmentPreviewItems.Remove(selectedAttachment);

                List<UndoProperty> undos2 = new List<UndoProperty>();
                undos2.Add(new UndoProperty(UndoType.Delete, "", "", "", -1));
                selectedAttachment.StartAction(undos2);
                selectedAttachment.EndAction(false);
                op.Items.Add(selectedAttachment);
            }
            else if (selectedAttachment != null && selectedAttachment is TextPreviewItem)
            {
                // A selected text item is left in place and only deselected, so it is not selected
                // alongside the new clip art.
                selectedAttachment.IsSelected = false;
            }
            if (op.Items.Count > 0)
            {
                ImageEditHelper.AddEditOperation(op);
            }
            // The new item is added and selected only after the operation is registered, which
            // puts it on top of the stack.
            AttachmentPreviewItems.Add(item);
            item.IsSelected = true;
            IsEdited = true;
        }

        /// <summary>
        /// Renders the item's text into a bitmap sized to the measured text plus shadow and outline
        /// padding, then centres it on the image. It stores both the bare text size and the padded
        /// bitmap size on the item.
        /// </summary>
        public void AddText(TextPreviewItem textPreviewItem)
        {
            if (string.IsNullOrEmpty(MainWindow.SourceImageName)) return;
            MainWindow.SetAfterImage(ImageEditType.None);
            if (MainWindow.ImageViewMode == ImageViewMode.TwoImage)
            {
                MainWindow.IsAutoSwithView = true;
            }
            MainWindow.SwitchToSingleView();

            AttachmentPreviewItem selectedAttachment = AttachmentPreviewItems.FirstOrDefault(item1 => item1.IsSelected);

            if (selectedAttachment != null)
            {
                selectedAttachment.IsSelected = false;
            }

            // TE_GetTextRect and TE_PaintText take only the handle, a size and the text, so every
            // style setting must be applied to the handle from this item first.
            TextEngineAPI.TE_MatrixScale(textEngineHandle, 1);
            TextEngineAPI.TE_SetFontSize(textEngineHandle, (uint)textPreviewItem.FontSize);
            TextEngineAPI.TE_SetFontAndStyle(textEngineHandle, textPreviewItem.Font, textPreviewItem.FontStyle);
            TextEngineAPI.TE_SetColor(textEngineHandle, textPreviewItem.TextColor);
            TextEngineAPI.TE_SetOutline(textEngineHandle, textPreviewItem.OutlineColor, textPreviewItem.OutlineThickness);
            TextEngineAPI.TE_SetShadow(textEngineHandle, textPreviewItem.ShadowColor, textPreviewItem.ShadowX, textPreviewItem.ShadowY, textPreviewItem.ShadowBlur);
            TextEngineAPI.TE_SetAlignment(textEngineHandle, textPreviewItem.Alignment);

            // Drawing starts at the bitmap origin.
            TextEngineAPI.TE_SetPosition(textEngineHandle, 0, 0);
            TextEngineAPI.TE_SetBodyFillMode(textEngineHandle, (int)textPreviewItem.BodyFillMode);
            TextEngineAPI.TE_SetBodyGradient(textEngineHandle, textPreviewItem.BodyGradientColor, textPreviewItem.BodyGradientAngle);
            TextEngineAPI.TE_SetOutlineFillMode(textEngineHandle, (int)textPreviewItem.OutlineFillMode);
            TextEngineAPI.TE_SetOutlineGradient(textEngineHandle, textPreviewItem.OutlineGradientColor, textPreviewItem.OutlineGradientAngle);
            TextEngineAPI.TE_SetShadowFillMode(textEngineHandle, (int)textPreviewItem.ShadowFillMode);
            TextEngineAPI.TE_SetShadowGradient(textEngineHandle, textPreviewItem.ShadowGradientColor, textPreviewItem.ShadowGradientAngle);
            Int64 left = 0, top = 0, right = 0, bottom = 0;
            string text = textPreviewItem.Text;
            // The two replacements first collapse CRLF to LF, then expand every LF to CRLF. For
            // example, "a\r\nb\nc" becomes "a\r\nb\r\nc" with no doubled CR.
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\n", "\r\n");
            TextEngineAPI.TE_GetTextRect(textEngineHandle, 1000000, 1000000, text, out left, out top, out right, out bottom);

            // Padding is twice the shadow offset plus the outline thickness, with the shadow
            // truncated to int. Example: text bounds 120 wide, ShadowX -3 and outline 2 give 120 +
            // 6 + 2 = 128.
            Int64 w = right - left + Math.Abs((int)textPreviewItem.ShadowX) * 2 + (long)textPreviewItem.OutlineThickness;
            Int64 h = bottom - top + Math.Abs((int)textPreviewItem.ShadowY) * 2 + (long)textPreviewItem.OutlineThickness;

            // The item's current image is redrawn at w×h as the canvas. The cast throws if
            // ImageSource is not a BitmapImage.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(new System.Drawing.Bitmap(((System.Windows.Media.Imaging.BitmapImage)textPreviewItem.ImageSource).StreamSource), (int)w, (int)h);
            // Rotate180FlipX amounts to a vertical flip. Applying it before and after painting
            // means the engine writes into row-reversed pixels, and the result is then turned
            // back.
            bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            // The bitmap keeps its own pixel format. Width, Height and Scan0 from the locked data
            // are the only layout information handed to the engine.
            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            TextEngineAPI.TE_PaintText(textEngineHandle, bitmapData.Width, bitmapData.Height, bitmapData.Scan0, text, true);
            bitmap.UnlockBits(bitmapData);
            bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);

            // After Save the stream sits at its end. Copying the bytes with ToArray into a new
            // MemoryStream gives CreateImageSource a stream that starts at position 0.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            textPreviewItem.ImageSource = textPreviewItem.CreateImageSource(new System.IO.MemoryStream(stream.ToArray()));

            // If the after-image has no display size yet, the before-image's size is used so that
            // the scale below is not zero.
            if (MainWindow.ImageLater.CurrentWidth == 0) MainWindow.ImageLater.CurrentWidth = MainWindow.ImageBefore.CurrentWidth;
            if (MainWindow.ImageLater.CurrentHeight == 0) MainWindow.ImageLater.CurrentHeight = MainWindow.ImageBefore.CurrentHeight;
            // Converts pixels to display units. Example: a 4000 px wide image shown 800 wide gives
            // a factor of 0.2, so w = 128 becomes 25.6.
            double displayWidth = MainWindow.ImageLater.CurrentWidth / MainWindow.ImageLater.PixWidth * w;
            double displayHeight = MainWindow.ImageLater.CurrentHeight / MainWindow.ImageLater.PixHeight * h;
            // Centres the item on the image. Continuing the example: (800 − 25.6) / 2 = 387.2.
            textPreviewItem.Update((MainWindow.ImageLater.CurrentWidth - displayWidth) / 2, (MainWindow.ImageLater.CurrentHeight - displayHeight) / 2, displayWidth, displayHeight);
            // OriginalWidth and OriginalHeight hold the bare text bounds, while Width and Height
            // hold the padded bitmap size.
            textPreviewItem.OriginalWidth = right - left;
            textPreviewItem.OriginalHeight = bottom - top;
            textPreviewItem.Width = w;
            textPreviewItem.Height = h;
            AttachmentPreviewItems.Add(textPreviewItem);
            textPreviewItem.IsSelected = true;
            IsEdited = true;
        }

        /// <summary>
        /// Re-renders at the item's current display size, converted to pixels, and leaves its
        /// display rectangle unchanged.
        /// </summary>
        public void ScaleText(TextPreviewItem textPreviewItem)
        {
            PaintText(textPreviewItem);
        }

        /// <summary>
        /// Re-renders at the measured text size plus padding, then resizes the item on screen
        /// around its old centre.
        /// </summary>
        public void UpdateText(TextPreviewItem textPreviewItem)
        {
            PaintText(textPreviewItem, true);
        }

        /// <summary>
        /// scaleX and scaleY turn the current display size back into image pixels. Example: display
        /// width 25.6 on an image shown 800 wide with 4000 px gives 25.6 × 4000 / 800 = 128. The
        /// bitmap size then comes from one of three cases: empty text, update, or this scaled size.
        /// </summary>
        public void PaintText(TextPreviewItem textPreviewItem, bool isUpdate = false)
        {
            double scaleX = MainWindow.ImageLater.PixWidth * textPreviewItem.DisplayWidth / MainWindow.ImageLater.CurrentWidth;
            double scaleY = MainWindow.ImageLater.PixHeight * textPreviewItem.DisplayHeight / MainWindow.ImageLater.CurrentHeight;
            // Same full style setup as in AddText, needed for the same reason before measuring.
            TextEngineAPI.TE_MatrixScale(textEngineHandle, 1);
            TextEngineAPI.TE_SetFontSize(textEngineHandle, (uint)textPreviewItem.FontSize);
            TextEngineAPI.TE_SetFontAndStyle(textEngineHandle, textPreviewItem.Font, textPreviewItem.FontStyle);
            TextEngineAPI.TE_SetColor(textEngineHandle, textPreviewItem.TextColor);
            TextEngineAPI.TE_SetOutline(textEngineHandle, textPreviewItem.OutlineColor, textPreviewItem.OutlineThickness);
            TextEngineAPI.TE_SetShadow(textEngineHandle, textPreviewItem.ShadowColor, textPreviewItem.ShadowX, textPreviewItem.ShadowY, textPreviewItem.ShadowBlur);
            TextEngineAPI.TE_SetAlignment(textEngineHandle, textPreviewItem.Alignment);

            TextEngineAPI.TE_SetPosition(textEngineHandle, 0, 0);
            TextEngineAPI.TE_SetBodyFillMode(textEngineHandle, (int)textPreviewItem.BodyFillMode);
            TextEngineAPI.TE_SetBodyGradient(textEngineHandle, textPreviewItem.BodyGradientColor, textPreviewItem.BodyGradientAngle);
            TextEngineAPI.TE_SetOutlineFillMode(textEngineHandle, (int)textPreviewItem.OutlineFillMode);
            TextEngineAPI.TE_SetOutlineGradient(textEngineHandle, textPreviewItem.OutlineGradientColor, textPreviewItem.OutlineGradientAngle);
            TextEngineAPI.TE_SetShadowFillMode(textEngineHandle, (int)textPreviewItem.ShadowFillMode);
            TextEngineAPI.TE_SetShadowGradient(textEngineHandle, textPreviewItem.ShadowGradientColor, textPreviewItem.ShadowGradientAngle);

            double width = scaleX;
            double height = scaleY;
            int shadowX = 0;
            int shadowY = 0;
            Int64 left, top, right, bottom;
            left = top = right = bottom = 0;
            string text = textPreviewItem.Text;
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\n", "\r\n");
            // OriginalWidth and OriginalHeight are refreshed from this measurement on every path,
            // including empty text.
            TextEngineAPI.TE_GetTextRect(textEngineHandle, 1000000, 1000000, text, out left, out top, out right, out bottom);
            textPreviewItem.OriginalWidth = right - left;
            textPreviewItem.OriginalHeight = bottom - top;
            // Empty text is sized to the scaled size, capped at 20 on each axis. Example: scaleX
            // 128 gives 20, and scaleX 12 stays 12.
            if (string.IsNullOrEmpty(textPreviewItem.Text))
            {
                width = scaleX < 20 ? scaleX : 20;
                height = scaleY < 20 ? scaleY : 20;
            }
            else if (isUpdate)
            {
                // Measured bounds plus the same padding as AddText. Example: 120 + 2×3 + 2 = 128.
                width = right - left;
                height = bottom - top;
                shadowX = (int)textPreviewItem.ShadowX;
                shadowY = (int)textPreviewItem.ShadowY;
                width += Math.Abs(shadowX) * 2 + textPreviewItem.OutlineThickness;
                height += Math.Abs(shadowY) * 2 + textPreviewItem.OutlineThickness;
            }

            // The packaged text_bg.png background is stretched to the target size. The doubles are
            // truncated to int, and a size that truncates to zero makes the Bitmap constructor
            // throw.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(
                new System.Drawing.Bitmap(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/CalmeVan;component/Resources/Image/text_bg.png")).Stream), (int)width, (int)height);
            // Same vertical flip around painting as in AddText.
            bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);

            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            TextEngineAPI.TE_PaintText(textEngineHandle, bitmapData.Width, bitmapData.Height, bitmapData.Scan0, text, true);
            bitmap.UnlockBits(bitmapData);
            bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);

            // Re-wrapped in a fresh stream at position 0, as in AddText.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            textPreviewItem.ImageSource = textPreviewItem.CreateImageSource(new System.IO.MemoryStream(stream.ToArray()));

            // Width and Height record the bitmap's pixel size, which PasteCommand later divides
            // the display width by.
            textPreviewItem.Width = width;
            textPreviewItem.Height = height;
            // Only the update path changes the on-screen rectangle. Scaling keeps the rectangle
            // the caller already set.
            if (isUpdate)
            {
                double displayWidth = MainWindow.ImageLater.CurrentWidth / MainWindow.ImageLater.PixWidth * width;
                double displayHeight = MainWindow.ImageLater.CurrentHeight / MainWindow.ImageLater.PixHeight * height;
                // Keeps the old centre. Example: old left 100 and width 50 give a centre of 125,
                // so a new width of 70 gives a left of 90.
                double displayLeft = textPreviewItem.LeftImageOffset + textPreviewItem.DisplayWidth / 2 - displayWidth / 2;
                double displayTop = textPreviewItem.TopImageOffset + textPreviewItem.DisplayHeight / 2 - displayHeight / 2;
                // If the new box would end left of 20 display units, it is shifted by the old
                // width minus the new width. Example: left 5 and new width 10 end at 15, so with
                // an old width of 50 the left becomes 5 + 50 − 10 = 45.
                if (displayLeft + displayWidth < 20)
                {
                    displayLeft = displayLeft + textPreviewItem.DisplayWidth - displayWidth;
                }
                if (displayTop + displayHeight < 20)
                {
                    displayTop = displayTop + textPreviewItem.DisplayHeight - displayHeight;
                }
                textPreviewItem.Update(displayLeft, displayTop, displayWidth, displayHeight);
            }
        }

        /// <summary>
        /// Changes only selection flags and leaves the collection and the undo history as they are.
        /// </summary>
        public void SelectAllClipArt()
        {
            foreach (AttachmentPreviewItem item in AttachmentPreviewItems)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Clears every selection flag without recording undo.
        /// </summary>
        public void UnSelectAllClipArt()
        {
            foreach (AttachmentPreviewItem item in AttachmentPreviewItems)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// ToList takes a snapshot, because removing items while enumerating the
        /// ObservableCollection itself would throw. Each removed item gets a Delete entry, but it
        /// joins the operation only when EndAction(false) returns true. Afterwards
        /// TextPropertyViewModel is updated with no item.
        /// </summary>
        public void DeleteSelectedClipArt()
        {
            List<AttachmentPreviewItem> selectedItems = AttachmentPreviewItems.Where(item => item.IsSelected).ToList();
            AttachmentOperation op = new AttachmentOperation();
            foreach (var item in selectedItems)
            {
                AttachmentPreviewItems.Remove(item);
                List<UndoProperty> undos = new List<UndoProperty>();
                undos.Add(new UndoProperty(UndoType.Delete, "", "", "", -1));
                item.StartAction(undos);
                if (item.EndAction(false))
                {
                    op.Items.Add(item);
                }
            }
            // An empty operation is never registered, for example when nothing was selected.
            if (op.Items.Count > 0)
            {
                ImageEditHelper.AddEditOperation(op);
            }
            MainWindow.TextPropertyViewModel.UpdateProperty(null, false);
        }

        /// <summary>
        /// Repositions every item after the image changes. Crop rebuilds the rectangle from stored
        /// ratios; rotate, flip and straighten keep each item's window position relative to the
        /// moved image; Adjust does the same through UpdatePreview; any other type passes the new
        /// display size to ParentSizeChanged.
        /// </summary>
        public void SizeChanged(ImageEditType imageEditType = CalroRix.ImageEditType.None)
        {
            // Display size of the after-image, used to turn pixel values into display units.
            double width = MainWindow.ImageLater.CurrentWidth;
            double height = MainWindow.ImageLater.CurrentHeight;
            if (imageEditType == ImageEditType.Crop)
            {
                foreach (AttachmentPreviewItem item in AttachmentPreviewItems)
                {
                    // Ratio times the source pixel width, minus the crop's normalized left times
                    // that width, then divided by pixels per display unit. Example: 0.5 × 4000 −
                    // 0.25 × 4000 = 1000 px; a 2000 px crop shown 800 wide gives 2.5 px per unit,
                    // so left = 400.
                    double left = (item.LeftRatio * MainWindow.ImageLaterSource.PixWidth - CropSelectionOptions.SelectionRectangle.NormalizedSelection.Left * MainWindow.ImageLaterSource.PixWidth) / (MainWindow.ImageLater.PixWidth / width);
                    double top = (item.TopRatio * MainWindow.ImageLaterSource.PixHeight - CropSelectionOptions.SelectionRectangle.NormalizedSelection.Top * MainWindow.ImageLaterSource.PixHeight) / (MainWindow.ImageLater.PixHeight / height);
                    // Example: WidthRatio 0.1 × 4000 = 400 px, times 800 / 2000 gives a display
                    // width of 160.
                    double w = item.WidthRatio * MainWindow.ImageLaterSource.PixWidth * (width / MainWindow.ImageLater.PixWidth);
                    double h = item.HeightRatio * MainWindow.ImageLaterSource.PixHeight * (height / MainWindow.ImageLater.PixHeight);
                    item.Update(left, top, w, h);
                }
            }
            else if (imageEditType == ImageEditType.RotateLeft
                || imageEditType == ImageEditType.RotateRight
                || imageEditType == ImageEditType.FlipHorizontal
                || imageEditType == ImageEditType.FlipVertical
                || imageEditType == ImageEditType.Straighten)
            {
                foreach (AttachmentPreviewItem item in AttachmentPreviewItems)
                {
                    // The item keeps its window position. Subtracting the image's new offset makes
                    // that position relative to the image; the size is kept.
                    double left = item.LeftWindowOffset - MainWindow.ImageLater.LeftImageOffset;
                    double top = item.TopWindowOffset - MainWindow.ImageLater.TopImageOffset;
                    item.Update(left, top, item.DisplayWidth, item.DisplayHeight);
                }
            }
            else if (imageEditType == ImageEditType.Adjust)
            {
                foreach (AttachmentPreviewItem item in AttachmentPreviewItems)
                {
                    double left = item.LeftWindowOffset - MainWindow.ImageLater.LeftImageOffset;
                    double top = item.TopWindowOffset - MainWindow.ImageLater.TopImageOffset;
                    item.UpdatePreview(left, top, item.DisplayWidth, item.DisplayHeight);
                }
            }
            else
            {
                foreach (AttachmentPreviewItem item in AttachmentPreviewItems)
                {
                    item.ParentSizeChanged(width, height);
                }
            }
        }

        /// <summary>
        /// Drops every item and the clipboard copy and clears IsEdited. No undo entry is recorded.
        /// </summary>
        public void Reset()
        {
            AttachmentPreviewItems.Clear();
            CopyAttachmentPreviewItem = null; IsEdited = false;
        }

        /// <summary>
        /// Acts only when exactly one item is selected. Any item that is not ClipArtPreviewItem
        /// goes through the TextPreviewItem constructor, and the copy is built with the flag false,
        /// while pastes use true.
        /// </summary>
        public void CopySeletedClipArt()
        {
            List<AttachmentPreviewItem> selectedAttachments = AttachmentPreviewItems.Where(item => item.IsSelected).ToList();
            if (selectedAttachments == null || selectedAttachments.Count != 1)
            {
                return;
            }

            if (selectedAttachments.ElementAt(0) is ClipArtPreviewItem)
            {
                CopyAttachmentPreviewItem = new ClipArtPreviewItem(selectedAttachments.ElementAt(0) as ClipArtPreviewItem, false);
            }
            else
            {
                CopyAttachmentPreviewItem = new TextPreviewItem(selectedAttachments.ElementAt(0) as TextPreviewItem, false);
            }
        }

        /// <summary>
        /// Pastes 10 display units right of and below the stored copy. Each paste starts from the
        /// copy's unchanged offsets, so repeated pastes land in the same place. The new item
        /// becomes the only selected one, and its values are saved through SaveOriginalValue after
        /// placement.
        /// </summary>
        public void PasteClipArt()
        {
            if (CopyAttachmentPreviewItem != null)
            {
                double x = CopyAttachmentPreviewItem.LeftImageOffset + 10;
                double y = CopyAttachmentPreviewItem.TopImageOffset + 10;
                AttachmentPreviewItem item;
                if (CopyAttachmentPreviewItem is ClipArtPreviewItem)
                {
                    item = new ClipArtPreviewItem(CopyAttachmentPreviewItem as ClipArtPreviewItem, true);
                }
                else
                {
                    item = new TextPreviewItem(CopyAttachmentPreviewItem as TextPreviewItem, true);
                    // Builds a bitmap for the new text item at its current display size without
                    // moving it; the position is set on the next step.
                    PaintText(item as TextPreviewItem, false);
                }
                item.Update(x, y, item.DisplayWidth, item.DisplayHeight);
                item.SaveOriginalValue();
                UnSelectAllClipArt();
                AttachmentPreviewItems.Add(item);
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Needs exactly one selected item. The index is read before removal, so the MoveToFront
        /// entry holds the old position. Example: [A, B, C] with B selected records 1 and gives [A,
        /// C, B].
        /// </summary>
        public void ToFrontSeletedClipArt()
        {
            List<AttachmentPreviewItem> selectedAttachments = AttachmentPreviewItems.Where(item => item.IsSelected).ToList();
            if (selectedAttachments == null || selectedAttachments.Count != 1)
            {
                return;
            }
            AttachmentPreviewItem item = selectedAttachments.ElementAt(0);
            int index = AttachmentPreviewItems.IndexOf(item);
            AttachmentPreviewItems.Remove(item);
            AttachmentPreviewItems.Add(item);

            List<UndoProperty> undos = new List<UndoProperty>();
            undos.Add(new UndoProperty(UndoType.MoveToFront, "", "", "", index));
            item.StartAction(undos);
            item.EndAction(true);
        }

        /// <summary>
        /// Mirror of the front case. Example: [A, B, C] with B selected records 1 and gives [B, A,
        /// C].
        /// </summary>
        public void ToBackSeletedClipArt()
        {
            List<AttachmentPreviewItem> selectedAttachments = AttachmentPreviewItems.Where(item => item.IsSelected).ToList();
            if (selectedAttachments == null || selectedAttachments.Count != 1)
            {
                return;
            }
            AttachmentPreviewItem item = selectedAttachments.ElementAt(0);
            int index = AttachmentPreviewItems.IndexOf(item);
            AttachmentPreviewItems.Remove(item);
            AttachmentPreviewItems.Insert(0, item);

            List<UndoProperty> undos = new List<UndoProperty>();
            undos.Add(new UndoProperty(UndoType.MoveToBack, "", "", "", index));
            item.StartAction(undos);
            item.EndAction(true);
        }

        #region Command

        /// <summary>
        /// Each get returns a new GenericCommand that can always execute. Parameters that are not
        /// attachment items are ignored. After a text item is deleted, the property panel shows the
        /// remaining selected text item if exactly one is left, and otherwise no item.
        /// </summary>
        public System.Windows.Input.ICommand DeleteItemCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        return true;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        if (parameter is AttachmentPreviewItem)
                        {
                            var item = parameter as AttachmentPreviewItem;
                            AttachmentPreviewItems.Remove(item);

                            List<UndoProperty> undos = new List<UndoProperty>();
                            undos.Add(new UndoProperty(UndoType.Delete, "", "", "", -1));
                            item.StartAction(undos);
                            item.EndAction(true);
                            IsEdited = true;
                            if (parameter is TextPreviewItem)
                            {
                                // Runs after the removal, so the deleted item is not counted.
                                List<AttachmentPreviewItem> textAttachments = AttachmentPreviewItems.Where(item1 => item1.IsSelected && item1 is TextPreviewItem).ToList();
                                if (textAttachments.Count == 1)
                                {
                                    MainWindow.TextPropertyViewModel.UpdateProperty(textAttachments.ElementAt(0) as TextPreviewItem, true);
                                }
                                else
                                {
                                    MainWindow.TextPropertyViewModel.UpdateProperty(null, false);
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Copies the parameter whether or not it is selected. A parameter of any other attachment
        /// subclass leaves the clipboard unchanged.
        /// </summary>
        public System.Windows.Input.ICommand CopyCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        return parameter is AttachmentPreviewItem && (parameter is AttachmentPreviewItem);
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        if (parameter is ClipArtPreviewItem)
                        {
                            CopyAttachmentPreviewItem = new ClipArtPreviewItem(parameter as ClipArtPreviewItem, false);
                        }
                        else if (parameter is TextPreviewItem)
                        {
                            CopyAttachmentPreviewItem = new TextPreviewItem(parameter as TextPreviewItem, false);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Pastes at the menu point stored on the preview control. A text item is first moved up
        /// and left by its shadow offset plus half its outline, in display units; the horizontal
        /// scale is used for both axes. Example: scale 25.6 / 128 = 0.2 with ShadowX 3 and outline
        /// 2 moves x by 0.6 + 0.2 = 0.8.
        /// </summary>
        public System.Windows.Input.ICommand PasteCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        return CopyAttachmentPreviewItem != null;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        Point point = ((ClipArtPreviewControl)MainWindow.ImageLater.clipArtPreviewControl.Content).MenuPoint;
                        double x = point.X;
                        double y = point.Y;
                        AttachmentPreviewItem item;
                        if (CopyAttachmentPreviewItem is ClipArtPreviewItem)
                        {
                            item = new ClipArtPreviewItem(CopyAttachmentPreviewItem as ClipArtPreviewItem, true);
                        }
                        else
                        {
                            item = new TextPreviewItem(CopyAttachmentPreviewItem as TextPreviewItem, true);
                            double scaleX = item.DisplayWidth / item.Width;
                            x = x - scaleX * Math.Abs(((TextPreviewItem)item).ShadowX) - scaleX * ((TextPreviewItem)item).OutlineThickness / 2;
                            y = y - scaleX * Math.Abs(((TextPreviewItem)item).ShadowY) - scaleX * ((TextPreviewItem)item).OutlineThickness / 2;
                            // Renders the new item at its current display size without update
                            // resizing.
                            PaintText(item as TextPreviewItem);
                        }
                        item.Update(x, y, item.DisplayWidth, item.DisplayHeight);
                        item.SaveOriginalValue();
                        UnSelectAllClipArt();
                        AttachmentPreviewItems.Add(item);
                        item.IsSelected = true;
                    }
                };
            }
        }

        /// <summary>
        /// Acts on the parameter whether or not it is selected, with the same old-index undo entry
        /// as ToFrontSeletedClipArt.
        /// </summary>
        public System.Windows.Input.ICommand ToFrontCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        return parameter is AttachmentPreviewItem && (parameter is AttachmentPreviewItem);
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        if (parameter is AttachmentPreviewItem)
                        {
                            var item = parameter as AttachmentPreviewItem;
                            int index = AttachmentPreviewItems.IndexOf(item);
                            AttachmentPreviewItems.Remove(item);
                            AttachmentPreviewItems.Add(item);

                            List<UndoProperty> undos = new List<UndoProperty>();
                            undos.Add(new UndoProperty(UndoType.MoveToFront, "", "", "", index));
                            item.StartAction(undos);
                            item.EndAction(true);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Acts on the parameter whether or not it is selected. It inserts the item at index 0 and
        /// records its old index for undo.
        /// </summary>
        public System.Windows.Input.ICommand ToBackCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        return parameter is AttachmentPreviewItem && (parameter is AttachmentPreviewItem);
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        if (parameter is AttachmentPreviewItem)
                        {
                            var item = parameter as AttachmentPreviewItem;
                            int index = AttachmentPreviewItems.IndexOf(item);
                            AttachmentPreviewItems.Remove(item);
                            AttachmentPreviewItems.Insert(0, item);

                            List<UndoProperty> undos = new List<UndoProperty>();
                            undos.Add(new UndoProperty(UndoType.MoveToBack, "", "", "", index));
                            item.StartAction(undos);
                            item.EndAction(true);
                        }
                    }
                };
            }
        }

        #endregion
    }
}
