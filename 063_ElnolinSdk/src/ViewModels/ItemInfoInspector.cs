using System;
using System.Collections;
using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Reads what the info panel shows about the selected items. Inspectors are exported per media
    /// kind (<c>[ExportItemInfoInspector]</c>); among several, a specified one wins over a
    /// preferential one, which wins over the rest, and an ignored one hides the section.
    /// </summary>
    public abstract class ItemInfoInspector
    {
        /// <summary>
        /// Raised when the information that the inspector shows changed outside of it.
        /// </summary>
        public event EventHandler<ItemInfoChangedEventArgs> ItemInfoChanged;

        private readonly List<KeyValuePair<string, string>> itemsInfo = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The rows the last inspection found: label and value (a null value is a label only).
        /// </summary>
        public List<KeyValuePair<string, string>> ItemsInfo
        {
            get { return itemsInfo; }
        }

        public virtual bool IsSpecifiedInspector => false;

        public virtual bool IsPreferentialInspector => false;

        public virtual bool IsIgnoredInspector => false;

        /// <summary>
        /// Clears what the last inspection found.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Reads the items; true when there is something to show.
        /// </summary>
        public abstract bool Inspect(IEnumerable items);

        /// <summary>
        /// Reads the items given by their library file keys; true when there is something to show.
        /// </summary>
        public virtual bool Inspect2(IEnumerable<long> fileKeys)
        {
            return false;
        }

        /// <summary>
        /// Hands each item with the texts the inspector finds on it to <paramref name="func"/>.
        /// </summary>
        public virtual bool InspectItem(IEnumerable items, Action<object, IList<string>> func)
        {
            return false;
        }

        /// <summary>
        /// Lets the inspector take what it needs from the current view model before it is shown.
        /// </summary>
        public virtual void GetExtraDataFromViewModel()
        {
        }

        /// <summary>
        /// Adds a row; a row without a value is added only when <paramref name="addIfEmpty"/> is set.
        /// </summary>
        protected static void AddItemInfo(IList<KeyValuePair<string, string>> itemsInfo, string label, string value, bool addIfEmpty = false)
        {
            if (itemsInfo == null)
            {
                throw new ArgumentNullException("itemsInfo");
            }

            if (addIfEmpty || !string.IsNullOrEmpty(value))
            {
                itemsInfo.Add(new KeyValuePair<string, string>(label, value));
            }
        }

        protected void ReportItemInfoChanged(ItemInfoChangedEventArgs e)
        {
            ItemInfoChanged?.Invoke(this, e);
        }
    }
}
