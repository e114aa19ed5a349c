/*
 * Holds tag data types: a reference-counted tag name whose equality and hashing depend only on the
 * name, plus an abstract undoable command and event arguments that carry such a command and an
 * undo flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Elnolin.Helper;
using Elnolin.Library;
using Elnolin.Library.Command;
using Elnolin.Sdk;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.CustomThemeControlsLibrary;
using Elnolin.Sdk.Snapping;
using Elnolin.Sdk.ViewModels;
using Thread = System.Threading.Thread;

namespace Elnolin.Helper
{
    internal class TagReferenceInfo
    {
        internal string TagName { get; set; }
        internal int ReferenceCount { get; set; }

        /// <summary>
        /// Two infos with the same name but different ReferenceCount count as equal, and the
        /// ordinal comparison makes "Tag" and "tag" different; an object of another type fails the
        /// cast and yields false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var tagInfo = (TagReferenceInfo) obj;
                return this.TagName.Equals(tagInfo.TagName, StringComparison.Ordinal);
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes only TagName, matching Equals, so hashed collections keep one entry per name.
        /// </summary>
        public override int GetHashCode()
        {
            return this.TagName.GetHashCode();
        }

        public override string ToString()
        {
            return this.TagName;
        }

    }

    #region Helper classes

    internal class TagModifyingEvenArgs : EventArgs
    {
        public TagCreatorCommand Command { get; set; }

        /// <summary>
        /// Tells handlers whether Command is being undone rather than executed.
        /// </summary>
        public bool IsUndo { get; set; }
    }

    internal abstract class TagCreatorCommand
    {
        internal abstract TagCreatorModificationKind Kind { get; }

        internal string OldTagName { get; set; }

        internal string NewTagName { get; set; }

        internal int RelatedItemsCount { get; set; }

        public abstract void Excute();

        public abstract void Undo();
    }
    #endregion
}
