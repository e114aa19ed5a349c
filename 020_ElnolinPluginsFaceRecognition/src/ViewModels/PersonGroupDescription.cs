/*
 * Groups face items by PersonName, mapping a null name to the empty string so nameless faces share
 * one group; an item that is not a FaceItemViewModel makes the cast throw.
 */
using System.Globalization;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Groups face items by their person's name.
    /// </summary>
    public class PersonGroupDescription : UIMediaItemGroupDescription
    {
        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            var face = (FaceItemViewModel)item;
            return face.PersonName ?? string.Empty;
        }
    }
}
