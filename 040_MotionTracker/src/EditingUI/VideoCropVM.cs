/*
 * Holds a video crop as four insets measured inward from each edge of the source frame, and can
 * keep the remaining area at a chosen aspect ratio. Each side setter, the AspectRatio setter and
 * RevertToOriginal route the shared _rect through the public ApplyAspectRatio. That method
 * enforces a 20-unit minimum extent and non-negative insets, then asks the private overload for a
 * target width and height and redistributes the difference onto the insets. Property-change
 * notifications and OnModifyed tell listeners when the crop moved.
 */
using MotionTracker.Helper;
using System;
using System.Linq;
using System.Windows;

namespace MotionTracker.EditingUI
{
    public class VideoCropVM : Helper.NotifyPropertyBase
    {
        #region Type Declaration
        public enum ShiftingSide
        {
            Left,
            Top,
            Right,
            Bottom
        };
        #endregion Type Declaration

        #region Membders
        private Helper.Resolution _sourceResolution;
        private double _sourceAspectRatio;
        #endregion Membders
        #region Events
        /// <summary>
        /// Starting with an empty handler lets the event be raised directly, without a null check,
        /// when nothing has subscribed.
        /// </summary>
        public event EventHandler OnModifyed = (a, b) => { };
        #endregion Events
        #region Properties
        public Helper.Resolution SourceResolution { get { return _sourceResolution; } set { if (_sourceResolution != value) { _sourceResolution = value; ReportPropertyChanged(nameof(SourceResolution)); } } }
        public double SourceAspectRatio { get { return _sourceAspectRatio; } set { if (_sourceAspectRatio != value) { _sourceAspectRatio = value; ReportPropertyChanged(nameof(SourceAspectRatio)); } } }

        private CropMode _mode = CropMode.Rectangle;
        /// <summary>
        /// Side and Crop notifications are re-sent only when switching to Rectangle or Oval.
        /// </summary>
        public CropMode Mode { get { return _mode; } set { if (_mode != value) { _mode = value; ReportPropertyChanged(nameof(Mode)); if (value == CropMode.Rectangle || value == CropMode.Oval) { ReportAllCropSides(); ReportPropertyChanged(nameof(Crop)); } } } }

        private CropAspectRatio _aspectRatio = CropAspectRatio.AR16_9;
        public CropAspectRatio AspectRatio
        {
            get { return _aspectRatio; }
            set
            {
                if (_aspectRatio != value)
                {
                    _aspectRatio = value;
                    ReportPropertyChanged(nameof(AspectRatio));

                    // Passing no edge makes the correction centre the crop on both axes;
                    // OnModifyed fires only when the rectangle actually changed.
                    if (ApplyAspectRatio(ref _rect, HorizontalEdge.None, VerticalEdge.None))
                    {
                        OnModifyed(this, EventArgs.Empty);
                        ReportAllCropSides();
                        ReportPropertyChanged(nameof(Crop));
                    }
                }
            }
        }

        /// <summary>
        /// Each side setter stores the inset, raises OnModifyed and applies the aspect ratio for
        /// the dragged edge. If the other insets were adjusted, all four sides are reported;
        /// otherwise only this one is. The getter truncates the stored double to an int.
        /// </summary>
        public int Left { get { return (int)_rect.Left; } set { if (_rect.Left != value) { _rect.Left = value; OnModifyed(this, EventArgs.Empty); if (ApplyAspectRatio(ref _rect, HorizontalEdge.Left, VerticalEdge.None)) ReportAllCropSides(); else ReportPropertyChanged(nameof(Left)); ReportPropertyChanged(nameof(Crop)); } } }
        public int Top { get { return (int)_rect.Top; } set { if (_rect.Top != value) { _rect.Top = value; OnModifyed(this, EventArgs.Empty); if (ApplyAspectRatio(ref _rect, HorizontalEdge.None, VerticalEdge.Top)) ReportAllCropSides(); else ReportPropertyChanged(nameof(Top)); ReportPropertyChanged(nameof(Crop)); } } }
        public int Right { get { return (int)_rect.Right; } set { if (_rect.Right != value) { _rect.Right = value; OnModifyed(this, EventArgs.Empty); if (ApplyAspectRatio(ref _rect, HorizontalEdge.Right, VerticalEdge.None)) ReportAllCropSides(); else ReportPropertyChanged(nameof(Right)); ReportPropertyChanged(nameof(Crop)); } } }
        public int Bottom { get { return (int)_rect.Bottom; } set { if (_rect.Bottom != value) { _rect.Bottom = value; OnModifyed(this, EventArgs.Empty); if (ApplyAspectRatio(ref _rect, HorizontalEdge.None, VerticalEdge.Bottom)) ReportAllCropSides(); else ReportPropertyChanged(nameof(Bottom)); ReportPropertyChanged(nameof(Crop)); } } }

        private double _pixelAspectRatio = 1;

        /// <summary>
        /// Left, Top, Right and Bottom are insets, so the visible width is
        /// SourceResolution.Horizontal minus Right minus Left.
        /// </summary>
        private Helper.CropRectD _rect = new Helper.CropRectD();
        public Helper.CropRectD Crop
        {
            get { return _rect; }
            set
            {
                if (_rect != value)
                {
                    // Replacing the whole rectangle does not apply the aspect ratio; the caller's
                    // insets are kept as given.
                    _rect = value;
                    OnModifyed(this, EventArgs.Empty);
                    ReportPropertyChanged(nameof(Crop));

                    ReportAllCropSides();
                }
            }
        }
        #endregion Properties

        #region Constructor
        public VideoCropVM(int width = 160, int height = 90)
        {
            // Mode and the aspect ratio are set through their fields, which skips the setter
            // logic, and are then announced explicitly below.
            _mode = CropMode.Rectangle;

            SourceResolution = new Helper.Resolution(width, height);
            Crop = new Helper.CropRectD(new Helper.CropRect(300, 300, width, height));
            _aspectRatio = CropAspectRatio.AR16_9;
            // This is fixed at 16:9 whatever width and height were passed; the defaults of 160x90
            // match it.
            SourceAspectRatio = 16.0 / 9.0;

            ReportPropertyChanged(nameof(Mode));
            ReportPropertyChanged(nameof(AspectRatio));

        }
        #endregion Constructor

        #region Functions
        private void ReportAllCropSides()
        {
            ReportPropertyChanged(nameof(Left));
            ReportPropertyChanged(nameof(Top));
            ReportPropertyChanged(nameof(Right));
            ReportPropertyChanged(nameof(Bottom));
        }

        /// <summary>
        /// Corrects the given rectangle in place and returns true only when the aspect-ratio step
        /// changed it. When resizeRect is false, the method only keeps the rectangle in range and
        /// always returns false.
        /// </summary>
        public bool ApplyAspectRatio(ref Helper.CropRectD Rect, Helper.HorizontalEdge HorEdge, Helper.VerticalEdge VertEdge, bool resizeRect = true)
        {
            // Only the dragged edge is limited, so at least 20 units remain between it and the
            // opposite inset, which is read through the Top, Bottom, Left and Right properties.
            if (VertEdge == VerticalEdge.Bottom) Rect.Bottom = Math.Min(Rect.Bottom, SourceResolution.Vertical - Top - 20);
            else if (VertEdge == VerticalEdge.Top) Rect.Top = Math.Min(Rect.Top, SourceResolution.Vertical - Bottom - 20);
            if (HorEdge == HorizontalEdge.Right) Rect.Right = Math.Min(Rect.Right, SourceResolution.Horizontal - Left - 20);
            else if (HorEdge == HorizontalEdge.Left) Rect.Left = Math.Min(Rect.Left, SourceResolution.Horizontal - Right - 20);
            // When resizing, each negative inset is clamped to 0. Otherwise a negative inset is
            // passed to OffsetY or OffsetX, negated for Top and Left and as-is for Bottom and
            // Right.
            if (resizeRect)
            {
                Rect.Bottom = Math.Max(0, Rect.Bottom);
                Rect.Top = Math.Max(0, Rect.Top);
                Rect.Right = Math.Max(0, Rect.Right);
                Rect.Left = Math.Max(0, Rect.Left);
            }
            else
            {
                Rect.OffsetY(Rect.Bottom < 0 ? Rect.Bottom : 0);
                Rect.OffsetX(Rect.Right < 0 ? Rect.Right : 0);
                Rect.OffsetY(Rect.Top < 0 ? -Rect.Top : 0);
                Rect.OffsetX(Rect.Left < 0 ? -Rect.Left : 0);
            }

            if (AspectRatio == CropAspectRatio.None || !resizeRect)
                return false;

            // Example: with a 1920x1080 source, zero insets and Right set to 960, the width is 960
            // and the height is 1080.
            double _width = SourceResolution.Horizontal - Rect.Right - Rect.Left;
            double _height = SourceResolution.Vertical - Rect.Bottom - Rect.Top;

            double width = _width;
            double height = _height;

            // Continuing the example at 16:9, the height becomes 960 / (16/9) = 540, so Top grows
            // by (1080 - 540) / 2 = 270 and Bottom is recomputed as 1080 - 270 - 540 = 270.
            if (ApplyAspectRatio(ref width, ref height, HorEdge, VertEdge))
            {
                if (width != _width)
                {
                    // With no horizontal edge, the width change is split evenly. Otherwise Left
                    // takes all of it when Right moved alone, or when Left moved together with a
                    // vertical edge; in the other cases Right takes it, because Right is derived
                    // from Left below.
                    if (HorEdge == HorizontalEdge.None) Rect.Left += (_width - width) / 2;
                    else if ((HorEdge == HorizontalEdge.Right) == (VertEdge == VerticalEdge.None)) Rect.Left += _width - width;

                    // Clamping Left to [0, Horizontal - width] and deriving Right keeps Left +
                    // width + Right equal to the source width.
                    Rect.Left = Math.Min(Math.Max(Rect.Left, 0), SourceResolution.Horizontal - width);
                    Rect.Right = SourceResolution.Horizontal - Rect.Left - width;
                }

                if (height != _height)
                {
                    // This mirrors the horizontal rule: Top absorbs the change when Bottom moved
                    // alone or Top moved together with a horizontal edge, and it is split evenly
                    // when no vertical edge moved.
                    if (VertEdge == VerticalEdge.None) Rect.Top += (_height - height) / 2;
                    else if ((VertEdge == VerticalEdge.Bottom) == (HorEdge == HorizontalEdge.None)) Rect.Top += _height - height;

                    Rect.Top = Math.Min(Math.Max(Rect.Top, 0), SourceResolution.Vertical - height);
                    Rect.Bottom = SourceResolution.Vertical - Rect.Top - height;
                }

                return true;
            }
            return false;
        }

        // Modify Width and Height to match aspect ratio.
        // Width and height are passed by reference, because they are resized to the desired aspect ratio within the source resolution.
        // Function return value - true if any resizing was done.
        private bool ApplyAspectRatio(ref double Width, ref double Height, Helper.HorizontalEdge HorEdge, Helper.VerticalEdge VertEdge)
        {
            double ratio = 1.0;
            switch (AspectRatio)
            {
                case CropAspectRatio.SameAsSource:
                    ratio = SourceAspectRatio;
                    break;
                case CropAspectRatio.AR4_3:
                    ratio = 4.0 / 3.0;
                    break;
                case CropAspectRatio.AR16_9:
                    ratio = 16.0 / 9.0;
                    break;
                case CropAspectRatio.AR16_10:
                    ratio = 1.6;
                    break;
                case CropAspectRatio.AR21_9:
                    ratio = 21.0 / 9.0;
                    break;
                default:
                    return false;
            }
            // _pixelAspectRatio starts at 1, which leaves the ratio unchanged; a value of 0 is
            // skipped to avoid dividing by zero.
            if (_pixelAspectRatio != 0)
            {
                ratio /= _pixelAspectRatio;
            }
            if (ratio == 0 || Width == 0 || Height == 0)
                return false;

            // If both edges moved, the crop widens when it is narrower than the ratio and
            // otherwise gets shorter. If one edge moved, the other dimension follows it: a
            // vertical edge drives the width, and a horizontal edge or none drives the height.
            bool adjustWidth;
            if (HorEdge != Helper.HorizontalEdge.None && VertEdge != Helper.VerticalEdge.None)
                adjustWidth = (Width / Height) < ratio;
            else
                adjustWidth = VertEdge != Helper.VerticalEdge.None;
            if (adjustWidth)
            {
                double old = Width;
                Width = Height * ratio;
                // If the matching width is too large, the width is capped at the source width and
                // the height is derived from it. This counts as a change even if the values end up
                // equal to the old ones.
                if (Width > SourceResolution.Horizontal)
                {
                    Width = SourceResolution.Horizontal;
                    Height = Width / ratio;
                    return true;
                }
                else return old != Width;
            }
            else
            {
                double old = Height;
                Height = Width / ratio;
                if (Height > SourceResolution.Vertical)
                {
                    Height = SourceResolution.Vertical;
                    Width = Height * ratio;
                    return true;
                }
                else return old != Height;
            }
        }

        public void RevertToOriginal()
        {
            // OnModifyed is raised here only if a non-empty crop is being discarded, although the
            // Crop setter below may raise it again.
            if (_rect != null && !_rect.IsEmpty())
                OnModifyed(this, EventArgs.Empty);
            Mode = CropMode.Rectangle;
            // The crop is replaced before AspectRatio changes, so a differing aspect ratio is
            // applied to the reset rectangle rather than the old one.
            Crop = new Helper.CropRectD();
            AspectRatio = CropAspectRatio.SameAsSource;
        }
        #endregion Functions
    }
}
