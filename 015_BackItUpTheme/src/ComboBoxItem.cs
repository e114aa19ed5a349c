/*
 * Defines plain data items for combo boxes: each pairs a shown text with an arbitrary data object,
 * plus a tooltip and a restricted flag. The server-type subclass also keeps an image path. Two
 * static strings hold the property names a combo box can bind to for the shown text and the
 * selected value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BackItUp.Theme
{
    public class NBComboBoxItem
    {
        public NBComboBoxItem()
        {
        }

        public NBComboBoxItem(string Name, object Data)
        {
            // The two-argument constructor sets IsRestricted to false explicitly, so it matches
            // the three-argument constructor called with false.
            DisplayName = Name;
            ItemData = Data;
            IsRestricted = false;
        }

        public NBComboBoxItem(string Name, object Data, bool isRestricted)
        {
            DisplayName = Name;
            ItemData = Data;
            IsRestricted = isRestricted;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public object ItemData
        {
            get;
            set;
        }

        public ToolTip ToolTip
        {
            get;
            set;
        }
        public bool IsRestricted
        {
            get;
            set;
        }

        /// <summary>
        /// These strings must match the property names DisplayName and ItemData exactly. Renaming
        /// either property without updating these strings would quietly break any binding that uses
        /// them.
        /// </summary>
        public static string ValueToDisplay = "DisplayName";
        public static string ValueToSelect = "ItemData";
    }

    public class NBServerTypeComboboxItem : NBComboBoxItem
    {
        /// <summary>
        /// The base parameterless constructor runs first, so IsRestricted keeps its default of
        /// false and ToolTip stays null.
        /// </summary>
        public NBServerTypeComboboxItem(string Name, object Data, string imagePath)
        {
            DisplayName = Name;
            ItemData = Data;
            ImagePath = imagePath;
        }

        public NBServerTypeComboboxItem(string Name, object Data, ImageSource image)
        {
            DisplayName = Name;
            ItemData = Data;
            // Only the string form of the ImageSource is kept, not the image itself. A null image
            // throws here.
            ImagePath = image.ToString();
        }

        public string ImagePath
        {
            get;
            set;
        }
    }
}
