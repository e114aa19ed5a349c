/*
 * Supplies the items for image editing together with their edit mode and effective grouping.
 */
using System.Collections;
using System.ComponentModel;

namespace Elnolin.Sdk.ViewModels
{
    public interface IEditImageItemsProvider
    {
        IEnumerable Items { get; }

        ImageEditMode ImageEditMode { get; }

        GroupDescription EffectiveGroupDescription { get; }
    }
}
