/*
 * Groups items in a WPF grouped view by scene tag name: a scene tag group item goes under its
 * Name, any other item goes under an empty-string group, and a null item throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace MiniHub.ViewModels
{
    public class ItemSceneTagDescription : GroupDescription
    {
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            if (item == null) 
            {
                throw new ArgumentNullException("item");
            }

            var mediaItemViewModel = item as SceneTagGroupItemViewModel;
            if (mediaItemViewModel == null)
            {
                return string.Empty;
            }

            return mediaItemViewModel.Name;
        }
    }
}
