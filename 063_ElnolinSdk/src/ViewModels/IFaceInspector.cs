/*
 * Reports face group state, offers renaming through INameFace and lists person entries for a
 * search name.
 */
using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    public interface IFaceInspector
    {
        bool IsFaceGroup { get; }

        INameFace NameFace { get; }

        IEnumerable<PersonItemInfo> PersonItems(string searchName);
    }
}
