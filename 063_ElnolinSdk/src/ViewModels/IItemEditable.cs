using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    public interface IItemEditable
    {
        /// <summary>
        /// Gets the name of the file to rename.
        /// </summary>
        /// <value>The name of the rename file.</value>
        string RenameFileName { get; }

        /// <summary>
        /// Gets the complete path of the file to open.
        /// </summary>
        /// <value>The open file.</value>
        string OpenFilePath { get; }

        /// <summary>
        /// IsFirstOnly limits the edit to the first item of a selection.
        /// </summary>
        IEnumerable<EditableItem> EditableProperties { get; }

        bool IsFirstOnly { get; }
    }
}
