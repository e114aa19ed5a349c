/*
 * Registers twelve attached double properties that carry column widths down the element tree, each
 * with a static Get and Set pair. Every property defaults to 0.0 and is marked Inherits, so a
 * width set on an ancestor is read back on any descendant without a value of its own:
 * SetTitleColumnWidth(list, 120) makes GetTitleColumnWidth(row) return 120 for a row inside that
 * list. Every accessor throws ArgumentNullException for a null target, and each registered name
 * equals its accessor name minus Get or Set, as XAML attribute syntax requires.
 */
using System;
using System.Windows;

namespace Elnolin.Sdk.List
{
    public static class ListViewColumnHelper
    {
        public static readonly DependencyProperty MarkedColumnWidthProperty = DependencyProperty.RegisterAttached("MarkedColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Returns a local value if one is set here, else one inherited from an ancestor, else 0.0.
        /// </summary>
        public static double GetMarkedColumnWidth(DependencyObject obj)
        {
            // Null is rejected first so the caller gets an argument error naming obj rather than a
            // failure inside GetValue.
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            // The unboxing cast holds because the property is registered as double, so only double
            // values are stored for it.
            return (double)obj.GetValue(ListViewColumnHelper.MarkedColumnWidthProperty);
        }

        /// <summary>
        /// No validation callback is registered, so negative, NaN or infinite widths are stored as
        /// given; setting the value already held raises no change.
        /// </summary>
        public static void SetMarkedColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            // Sets a local value, which overrides whatever an ancestor passes down, for this
            // element and its own descendants.
            obj.SetValue(ListViewColumnHelper.MarkedColumnWidthProperty, value);
        }

        /// <summary>
        /// Same registration shape as the marked width; each column has its own property, so one
        /// width can change without touching the others.
        /// </summary>
        public static readonly DependencyProperty ThumbnailColumnWidthProperty = DependencyProperty.RegisterAttached("ThumbnailColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// On an element with no ancestor that sets this width, the read yields the 0.0 default.
        /// </summary>
        public static double GetThumbnailColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.ThumbnailColumnWidthProperty);
        }

        /// <summary>
        /// Setting 48 on a list and 64 on one row inside it makes that row and its descendants read
        /// 64, while the other rows read 48.
        /// </summary>
        public static void SetThumbnailColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.ThumbnailColumnWidthProperty, value);
        }

        /// <summary>
        /// Because of Inherits, a change on the ancestor reaches every descendant without a local
        /// value, and each sees the new width.
        /// </summary>
        public static readonly DependencyProperty TitleColumnWidthProperty = DependencyProperty.RegisterAttached("TitleColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetTitleColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.TitleColumnWidthProperty);
        }

        /// <summary>
        /// One call on a shared ancestor reaches all rows below it, so no per-row call is needed.
        /// </summary>
        public static void SetTitleColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.TitleColumnWidthProperty, value);
        }
        
        /// <summary>
        /// Registered as ArtistColumnWidth, so XAML can write
        /// ListViewColumnHelper.ArtistColumnWidth as an attached attribute.
        /// </summary>
        public static readonly DependencyProperty ArtistColumnWidthProperty = DependencyProperty.RegisterAttached("ArtistColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetArtistColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.ArtistColumnWidthProperty);
        }

        public static void SetArtistColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.ArtistColumnWidthProperty, value);
        }

        /// <summary>
        /// A reader cannot tell an unset album width from one explicitly set to 0.0, since both
        /// read as zero.
        /// </summary>
        public static readonly DependencyProperty AlbumColumnWidthProperty = DependencyProperty.RegisterAttached("AlbumColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetAlbumColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.AlbumColumnWidthProperty);
        }

        public static void SetAlbumColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.AlbumColumnWidthProperty, value);
        }

        /// <summary>
        /// Default and flags match the other widths, so the genre width inherits the same way.
        /// </summary>
        public static readonly DependencyProperty GenreColumnWidthProperty = DependencyProperty.RegisterAttached("GenreColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetGenreColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.GenreColumnWidthProperty);
        }

        public static void SetGenreColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.GenreColumnWidthProperty, value);
        }

        /// <summary>
        /// Time and duration below are separate properties, so each holds its own value though both
        /// default to 0.0.
        /// </summary>
        public static readonly DependencyProperty TimeColumnWidthProperty = DependencyProperty.RegisterAttached("TimeColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetTimeColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.TimeColumnWidthProperty);
        }

        public static void SetTimeColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.TimeColumnWidthProperty, value);
        }

        public static readonly DependencyProperty DurationColumnWidthProperty = DependencyProperty.RegisterAttached("DurationColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetDurationColumnWidth(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.DurationColumnWidthProperty);
        }

        public static void SetDurationColumnWidth(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.DurationColumnWidthProperty, value);
        }

        /// <summary>
        /// The four numbered extension widths repeat this pattern; each number is a distinct
        /// property with its own inherited value.
        /// </summary>
        public static readonly DependencyProperty ExtensionColumn1WidthProperty = DependencyProperty.RegisterAttached("ExtensionColumn1Width", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetExtensionColumn1Width(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.ExtensionColumn1WidthProperty);
        }

        public static void SetExtensionColumn1Width(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.ExtensionColumn1WidthProperty, value);
        }

        /// <summary>
        /// Independent of the first extension width; setting one leaves the other unchanged.
        /// </summary>
        public static readonly DependencyProperty ExtensionColumn2WidthProperty = DependencyProperty.RegisterAttached("ExtensionColumn2Width", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetExtensionColumn2Width(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.ExtensionColumn2WidthProperty);
        }

        public static void SetExtensionColumn2Width(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.ExtensionColumn2WidthProperty, value);
        }

        /// <summary>
        /// Same null check, default and inheritance as the other extension widths.
        /// </summary>
        public static readonly DependencyProperty ExtensionColumn3WidthProperty = DependencyProperty.RegisterAttached("ExtensionColumn3Width", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetExtensionColumn3Width(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.ExtensionColumn3WidthProperty);
        }

        public static void SetExtensionColumn3Width(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(ListViewColumnHelper.ExtensionColumn3WidthProperty, value);
        }

        /// <summary>
        /// The last of the four numbered extension widths.
        /// </summary>
        public static readonly DependencyProperty ExtensionColumn4WidthProperty = DependencyProperty.RegisterAttached("ExtensionColumn4Width", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(Convert.ToDouble(0), FrameworkPropertyMetadataOptions.Inherits));

        public static double GetExtensionColumn4Width(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (double)obj.GetValue(ListViewColumnHelper.ExtensionColumn4WidthProperty);
        }

        public static void SetExtensionColumn4Width(DependencyObject obj, double value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            // As with every setter here, the value lands on obj and reaches only obj and the
            // descendants that inherit from it.
            obj.SetValue(ListViewColumnHelper.ExtensionColumn4WidthProperty, value);
        }
    }
}
