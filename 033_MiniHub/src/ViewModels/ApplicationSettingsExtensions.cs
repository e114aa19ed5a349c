using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Keeps the current item of a choice view (e.g. the grouping mode of a timeline) in the
    /// settings, under "&lt;view model type&gt;_CurrentItem" as the item's text. Settings that
    /// declare no such property keep nothing.
    /// </summary>
    public static class ApplicationSettingsExtensions
    {
        public static void LoadCurrent(this ApplicationSettingsBase settings, ICollectionView view, Type owner)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            if (view == null)
                throw new ArgumentNullException("view");

            var key = GetKey(owner);
            if (settings.Properties[key] == null)
            {
                return;
            }

            var stored = settings[key] as string;
            var item = view.Cast<object>().FirstOrDefault(candidate => string.Equals(candidate.ToString(), stored, StringComparison.Ordinal));
            if (item != null)
            {
                view.MoveCurrentTo(item);
            }
        }

        public static void SaveCurrent(this ApplicationSettingsBase settings, ICollectionView view, Type owner)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            if (view == null)
                throw new ArgumentNullException("view");

            var key = GetKey(owner);
            if (settings.Properties[key] == null || view.CurrentItem == null)
            {
                return;
            }

            settings[key] = view.CurrentItem.ToString();
            settings.Save();
        }

        private static string GetKey(Type owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            return owner.Name + "_CurrentItem";
        }
    }
}
