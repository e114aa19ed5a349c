using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Builds the list views of a profile setting's allowed values (items with their captions)
    /// and keeps the setting and the list's selection in step.
    /// </summary>
    public static class ViewFactory
    {
        public enum ViewSortingMode
        {
            None,
            Ascending,
            Descending
        }

        /// <summary>
        /// A view of the values the attribute allows (ProfileAttributeItem&lt;T&gt;), in the
        /// attribute's order or sorted by the values' numbers.
        /// </summary>
        public static ICollectionView EncoderIndependantView<T>(ProfileAttribute<T> attribute, ViewSortingMode sortingMode = ViewSortingMode.None) where T : struct
        {
            var items = attribute.SupportedItems;
            if (sortingMode == ViewSortingMode.Ascending)
            {
                items = items.OrderBy(item => Convert.ToInt32(item.ID));
            }
            else if (sortingMode == ViewSortingMode.Descending)
            {
                items = items.OrderByDescending(item => Convert.ToInt32(item.ID));
            }
            return new ListCollectionView(items.ToList());
        }

        /// <summary>
        /// Makes the item of the current value the view's current item; a value the view doesn't
        /// hold is replaced by the first item's. Returns the value selected.
        /// </summary>
        public static T UpdateCurrentSelection<T>(ICollectionView view, T current) where T : struct
        {
            var item = view.Cast<ProfileAttributeItem<T>>().FirstOrDefault(i => i.ID.Equals(current))
                       ?? view.Cast<ProfileAttributeItem<T>>().FirstOrDefault();
            if (item == null)
            {
                return current;
            }
            view.MoveCurrentTo(item);
            return item.ID;
        }

        /// <summary>
        /// Sets the attribute from text typed into the list's box: an item's caption selects that
        /// item; a whole number selects the value that stands for an entered number (Special,
        /// Custom or Undefined) with that number. Other text changes nothing.
        /// </summary>
        public static void SetAttributeItem<T>(ICollectionView view, string text, ProfileEnumAttribute<T> attribute) where T : struct
        {
            if (text == null || attribute == null)
            {
                return;
            }
            var item = view == null ? null : view.Cast<ProfileAttributeItem<T>>().FirstOrDefault(i => string.Equals(i.Caption, text.Trim(), StringComparison.CurrentCultureIgnoreCase));
            if (item != null)
            {
                attribute.ID = item.ID;
                view.MoveCurrentTo(item);
                return;
            }
            int number;
            if (int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
            {
                T entered;
                if (Enum.TryParse("Special", out entered) || Enum.TryParse("Custom", out entered) || Enum.TryParse("Undefined", out entered))
                {
                    attribute.ID = entered;
                    attribute.NumValue = number;
                }
            }
        }
    }
}
