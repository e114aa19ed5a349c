/*
 * Defines eight attached double properties that carry column widths and a row width down the WPF
 * element tree. Each property has a get and a set extension method that check for null. Every
 * property is registered with FrameworkPropertyMetadataOptions.Inherits, so a value set once on an
 * ancestor element is read by any descendant that has no value of its own. The methods only wrap
 * DependencyObject.GetValue and SetValue; nothing here computes a width, so the numbers come from
 * whichever caller sets them.
 */
using System;
using System.Windows;

namespace Ellemex.Duplicate.Helper
{
	public static class ListViewColumnHelper
	{
        /// <summary>
        /// Registers the attached property "FirstColumnWidth" with ListViewColumnHelper as owner.
        /// It is the only property here whose default is 100 rather than 0, so an element that
        /// neither sets nor inherits any value reads 100 for this column and 0 for every other
        /// width.
        /// </summary>
        public static readonly DependencyProperty FirstColumnWidthProperty = DependencyProperty.RegisterAttached("FirstColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (100d), flags: FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Returns the effective value: a value set on obj or, failing that, one inherited from an
        /// ancestor, or else the default of 100. The cast unboxes the stored object back to double.
        /// </summary>
        public static double GetFirstColumnWidth(this DependencyObject obj)
        {
            // A null element is rejected with ArgumentNullException before the property system is
            // touched; the same guard opens every getter and setter in this class.
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(FirstColumnWidthProperty));
        }

        /// <summary>
        /// Stores value as a local value on obj. Because the metadata inherits, descendants of obj
        /// that have no value of their own then see it too: setting 250 on a list makes a row
        /// template inside it read 250.
        /// </summary>
        public static void SetFirstColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(FirstColumnWidthProperty, value);
        }


        /// <summary>
        /// NameColumnWidth defaults to 0 and is inherited in the same way as the first column's
        /// width.
        /// </summary>
        public static readonly DependencyProperty NameColumnWidthProperty = DependencyProperty.RegisterAttached("NameColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        public static double GetNameColumnWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(NameColumnWidthProperty));
        }

        public static void SetNameColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(NameColumnWidthProperty, value);
        }


        /// <summary>
        /// FilePathColumnWidth follows the same pattern: it is an inherited double with a default
        /// of 0.
        /// </summary>
        public static readonly DependencyProperty FilePathColumnWidthProperty = DependencyProperty.RegisterAttached("FilePathColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        public static double GetFilePathColumnWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(FilePathColumnWidthProperty));
        }

        public static void SetFilePathColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(FilePathColumnWidthProperty, value);
        }


        /// <summary>
        /// ResolutionColumnWidth is also an inherited double with a default of 0, so it reads 0
        /// until some element sets it.
        /// </summary>
        public static readonly DependencyProperty ResolutionColumnWidthProperty = DependencyProperty.RegisterAttached("ResolutionColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        public static double GetResolutionColumnWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(ResolutionColumnWidthProperty));
        }

        public static void SetResolutionColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(ResolutionColumnWidthProperty, value);
        }


        /// <summary>
        /// SizeColumnWidth is registered like the other column widths, with a default of 0.
        /// </summary>
        public static readonly DependencyProperty SizeColumnWidthProperty = DependencyProperty.RegisterAttached("SizeColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// GeSizeColumnWidth reads SizeColumnWidth and returns 0 when the value has been neither
        /// set nor inherited.
        /// </summary>
        public static double GeSizeColumnWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(SizeColumnWidthProperty));
        }

        public static void SetSizeColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(SizeColumnWidthProperty, value);
        }


        /// <summary>
        /// DateCreatedColumnWidth is an inherited double with a default of 0.
        /// </summary>
        public static readonly DependencyProperty DateCreatedColumnWidthProperty = DependencyProperty.RegisterAttached("DateCreatedColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        public static double GetDateCreatedColumnWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(DateCreatedColumnWidthProperty));
        }

        public static void SetDateCreatedColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(DateCreatedColumnWidthProperty, value);
        }


        /// <summary>
        /// DateModifiedColumnWidth is an inherited double with a default of 0, the same as the
        /// other date column.
        /// </summary>
        public static readonly DependencyProperty DateModifiedColumnWidthProperty = DependencyProperty.RegisterAttached("DateModifiedColumnWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        public static double GetDateModifiedColumnWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(DateModifiedColumnWidthProperty));
        }

        public static void SetDateModifiedColumnWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(DateModifiedColumnWidthProperty, value);
        }

        /// <summary>
        /// RowWidth is registered the same way as the column widths, with a default of 0 and
        /// inheritance, so one value set high in the tree reaches every row element beneath it.
        /// </summary>
        public static readonly DependencyProperty RowWidthProperty = DependencyProperty.RegisterAttached("RowWidth", typeof(double), typeof(ListViewColumnHelper), new FrameworkPropertyMetadata(defaultValue: (0d), flags: FrameworkPropertyMetadataOptions.Inherits));
        public static double GetRowWidth(this DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (double)(obj.GetValue(RowWidthProperty));
        }

        public static void SetRowWidth(this DependencyObject obj, double value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(RowWidthProperty, value);
        }

    }
}
