/*
 * Handles tagging, face naming and selection for a media info panel: adding and looking up tags,
 * editing tag names, applying quick tags to items, naming faces, and setting a general callback
 * and a closing callback.
 */
using System.Collections;
using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface IMediaInfoViewModel
    {
        bool AddFileTag(string tag);
        int GetTagIndex(string tag);

        void StartEditingTagName(IEnumerable items);
        void SetCallback(System.Action<object> callback);

        void ApplyQuickTag(string tagName, IEnumerable items);

        bool IsForceUpdate { get; set; } 

        ICommand RenameItemCommand { get; }

        bool NameFaces(string name);

        bool IsKeepMatchList { get; set; }

        void SetSelectedItems(IEnumerable items);

        System.Action OnPanelClosingCallback { get; set; }

        bool IsControlPanelVisible { get; set; }
    }
}
