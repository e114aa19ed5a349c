/*
 * A StaticGroup whose asset list can be edited, where every add, remove or clear may record an
 * undo unit through ListUndoUnit. The public methods change Assets and then record the step with
 * the index or the old contents needed to reverse it. The explicit IUndoableList members are the
 * raw operations the undo units replay; they change Assets without recording anything, so
 * replaying never adds history.
 */
using System;
using System.Collections.Generic;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A group the user adds files to and removes them from; each change can be undone.
    /// </summary>
    public class EditableGroup : StaticGroup, IUndoableList<Asset>
    {
        public EditableGroup(string name, MediaTypes type)
            : base(name, type)
        {
        }

        public History UndoHistory { get; set; }

        public void AddAsset(Asset asset, bool canUndo)
        {
            if (asset == null)
            {
                throw new ArgumentNullException("asset");
            }
            // Always appends; the end index is kept so the undo unit can remove the item from that
            // position.
            int index = Assets.Count;
            Assets.Insert(index, asset);
            if (canUndo)
            {
                ListUndoUnit<Asset>.ListInsert(this, asset, index);
            }
        }

        public void RemoveAsset(Asset asset, bool canUndo)
        {
            // The index is taken before removal so undo can reinsert at the same place; an asset
            // not in the group changes nothing and records no unit.
            int index = Assets.IndexOf(asset);
            if (index >= 0)
            {
                Assets.RemoveAt(index);
                if (canUndo)
                {
                    ListUndoUnit<Asset>.ListRemoveAt(this, asset, index);
                }
            }
        }

        public void RemoveAllAsset(bool canUndo)
        {
            // An empty group records no undo unit.
            if (Assets.Count > 0)
            {
                // The old contents are copied before Clear so the undo unit can restore them.
                List<Asset> oldAssets = new List<Asset>(Assets);
                Assets.Clear();
                if (canUndo)
                {
                    ListUndoUnit<Asset>.ListClear(this, oldAssets);
                }
            }
        }

        /// <summary>
        /// The file asset of the group with this path (case-insensitive), or null.
        /// </summary>
        public FileAsset GetFileAsset(string fullName)
        {
            foreach (Asset asset in Assets)
            {
                FileAsset fileAsset = asset as FileAsset;
                // The first file asset whose path matches with an ordinal, case-insensitive
                // comparison wins; other asset kinds are skipped.
                if (fileAsset != null && string.Equals(fileAsset.FullName, fullName, StringComparison.OrdinalIgnoreCase))
                {
                    return fileAsset;
                }
            }
            return null;
        }

        #region IUndoableList
        void IUndoableList<Asset>.Insert(int index, Asset item)
        {
            Assets.Insert(index, item);
        }

        void IUndoableList<Asset>.Insert(IList<int> indexes, IList<Asset> items)
        {
            // Inserts are applied pairwise in list order, so each index must be valid for the list
            // as it stands after the earlier inserts.
            for (int i = 0; i < indexes.Count; i++)
            {
                Assets.Insert(indexes[i], items[i]);
            }
        }

        void IUndoableList<Asset>.RemoveAt(int index)
        {
            Assets.RemoveAt(index);
        }

        void IUndoableList<Asset>.RemoveAt(IList<int> indexes)
        {
            // Removing from the highest index down keeps the lower indexes valid: for {1, 3}, item
            // 3 goes first, then item 1.
            List<int> sorted = new List<int>(indexes);
            sorted.Sort();
            for (int i = sorted.Count - 1; i >= 0; i--)
            {
                Assets.RemoveAt(sorted[i]);
            }
        }

        void IUndoableList<Asset>.Replace(int index, Asset item)
        {
            Assets[index] = item;
        }

        void IUndoableList<Asset>.Replace(int startIndex, IList<Asset> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Assets[startIndex + i] = items[i];
            }
        }

        void IUndoableList<Asset>.Move(int newIndex, int oldIndex)
        {
            // The interface gives the new index first; Assets.Move receives them as (oldIndex,
            // newIndex).
            Assets.Move(oldIndex, newIndex);
        }

        void IUndoableList<Asset>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            // Moves are applied one after another, so each pair refers to the list as left by the
            // previous move.
            for (int i = 0; i < newIndexes.Count; i++)
            {
                Assets.Move(oldIndexes[i], newIndexes[i]);
            }
        }

        void IUndoableList<Asset>.Clear()
        {
            Assets.Clear();
        }
        #endregion
    }
}
