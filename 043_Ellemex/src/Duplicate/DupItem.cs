/*
 * Holds one group of items found to be duplicates of each other and gives the UI its totals and
 * flags. Items holds the group members, which may be similar files, plain files or folders. The
 * count and size properties split the members into "delete" and "keep" by IsDelete and skip
 * members already marked IsDeleted. When the group holds any FolderItem, they count the files
 * inside each folder instead of the members themselves. All four totals, and IsVisible, are
 * computed on every read, so callers must call UpdateCount or UpdateVisibility after changing a
 * mark for bound views to refresh.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace Ellemex.Duplicate
{
    public class DupItem : ModelBase
    {
        /// <summary>
        /// Backing store for Items. The Items getter creates it on first read, and the setter may
        /// replace it with another collection.
        /// </summary>
        private ObservableCollection<ItemBase> items;
        public ObservableCollection<ItemBase> Items
        {
            get
            {
                // Creates an empty collection on first read, so the getter does not return null. A
                // null assigned through the setter is replaced the next time the getter runs.
                if (items == null)
                {
                    items = new ObservableCollection<ItemBase>();
                }
                return items;
            }
            set
            {
                items = value;
                NotifyPropertyChanged("Items");
            }
        }

        private ItemBase selectedItem;
        public ItemBase SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // Only a real change queues a notice, so assigning the same item again does not
                // make bindings refresh.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    // BeginInvoke queues the notice on the UI dispatcher and returns at once, so
                    // the setter can run on a worker thread and bindings see the change a little
                    // later.
                    Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        NotifyPropertyChanged("SelectedItem");
                    }));
                }
            }
        }

        /// <summary>
        /// This public field can be written directly, and writing it that way raises no change
        /// notice. Set IsCollapsed to notify the UI.
        /// </summary>
        public bool isCollapsed = false;
        public bool IsCollapsed
        {
            get
            {
                return isCollapsed;
            }
            set
            {
                if (isCollapsed != value)
                {
                    isCollapsed = value;
                    Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        NotifyPropertyChanged("IsCollapsed");
                    }));
                }
            }
        }
        
        /// <summary>
        /// Plain auto-property with no change notice; the UI sees a new value only if it is set
        /// before binding.
        /// </summary>
        public String Title { get; set; }
        

        /// <summary>
        /// In folder mode, counts the not-yet-deleted files in each folder marked IsDelete.
        /// Non-folder members of the same group are then ignored. Example: folder A is marked
        /// delete and holds 3 files, 1 already deleted; folder B is not marked; the result is 2.
        /// Without folders, it counts the members that are marked IsDelete and not IsDeleted.
        /// </summary>
        public int DeleteCount
        {
            get
            {
                int count = 0;
                var files = items.OfType<FolderItem>();
                // A non-empty FolderItem sequence switches every total to per-folder file
                // counting.
                if (files != null && files.Count() > 0)
                {
                    foreach (FolderItem folder in files)
                    {
                        if (folder.IsDelete)
                            count += folder.Files.Where(i=>!i.IsDeleted).ToList().Count;
                    }
                    return count;
                }
                else
                {
                    return items.Count(item => item.IsDelete && !item.IsDeleted);
                }
            }
        }

        /// <summary>
        /// Same split as DeleteCount, but sums Size as a long. Example: a marked folder with live
        /// files of 10 and 20 bytes gives 30.
        /// </summary>
        public long DeleteSize
        {
            get
            {
                long size = 0;
                var files = items.OfType<FolderItem>();
                if (files != null && files.Count() > 0)
                {
                    foreach (FolderItem folder in files)
                    {
                        if (folder.IsDelete)
                            size += folder.Files.Where(i=>!i.IsDeleted).Sum(i => i.Size);
                    }
                    return size;
                }
                else
                {
                    return items.Where(item => item.IsDelete && !item.IsDeleted).Sum(item => item.Size);
                }
            }
        }

        /// <summary>
        /// Mirror of DeleteCount: in folder mode, counts the live files in folders not marked
        /// IsDelete; otherwise counts the unmarked, undeleted members.
        /// </summary>
        public int KeepCount
        {
            get
            {
                int count = 0;
                var files = items.OfType<FolderItem>();
                if (files != null && files.Count() > 0)
                {
                    foreach (FolderItem folder in files)
                    {
                        if (!folder.IsDelete)
                            count += folder.Files.Where(i => !i.IsDeleted).ToList().Count;
                    }
                    return count;
                }
                else
                {
                    return items.Count(item => !item.IsDelete && !item.IsDeleted);
                }
            }
        }

        /// <summary>
        /// Mirror of DeleteSize: sums the Size of live files in unmarked folders, or of unmarked,
        /// undeleted members.
        /// </summary>
        public long KeepSize
        {
            get
            {
                long size = 0;
                var files = items.OfType<FolderItem>();
                if (files != null && files.Count() > 0)
                {
                    foreach (FolderItem folder in files)
                    {
                        if (!folder.IsDelete)
                            size += folder.Files.Where(i => !i.IsDeleted).Sum(item => item.Size);
                    }
                    return size;
                }
                else
                {
                    return items.Where(item => !item.IsDelete && !item.IsDeleted).Sum(item => item.Size);
                }
            }
        }

        /// <summary>
        /// The four totals are not stored, so nothing notifies bindings unless this is called after
        /// IsDelete or IsDeleted changes. These notices are raised on the calling thread, not
        /// through the UI dispatcher.
        /// </summary>
        public void UpdateCount()
        {
            NotifyPropertyChanged("DeleteCount");
            NotifyPropertyChanged("KeepCount");
            NotifyPropertyChanged("DeleteSize");
            NotifyPropertyChanged("KeepSize");
        }

        /// <summary>
        /// The first kind of member found decides the rule, checked in this order: SimilarFileItem,
        /// then FolderItem, then FileItem. For similar files, the group needs more than one
        /// undeleted member. For folders or files, it needs more than one undeleted member and at
        /// least one undeleted member that is not IsInDuplicateFolderMode. Example: three files,
        /// one deleted and both others in duplicate-folder mode, gives false.
        /// </summary>
        public bool HasDuplicate
        {
            get
            {
                var similarFiles = items.OfType<SimilarFileItem>();
                var fileItems = items.OfType<FileItem>();
                var folders = items.OfType<FolderItem>();
                //for mulipal simimlar duplicates
                if (similarFiles.Count() != 0)
                {
                    // The raw count includes deleted members and acts only as a quick pre-check;
                    // the filtered count decides the result.
                    if (items.Count > 1)
                        return items.Where(i=>!i.IsDeleted).ToList().Count > 1;
                    return false;
                }

                //for folder duplicates
                if (folders.Count() != 0)
                {
                    if (items.Count > 1)
                    {
                        if (items.Where(i => !i.IsDeleted).ToList().Count>1)
                            return items.Where(i=>!i.IsInDuplicateFolderMode && !i.IsDeleted).ToList().Count>0;
                    }
                    return false;
                    
                }

                //for duplicates
                if (fileItems.Count() != 0)
                {
                    if (items.Count > 1)
                    {
                        if (items.Where(i => !i.IsDeleted).ToList().Count > 1)
                            return items.Where(i => !i.IsInDuplicateFolderMode && !i.IsDeleted).ToList().Count > 0;
                    }
                    return false;

                }
                // Reached for an empty group, or for one whose members match none of the three
                // kinds.
                return false;
            }
        }

        /// <summary>
        /// A group is visible only while it still has duplicates and at least one member reports
        /// IsVisible. It reads through Items, so it works even if the collection was never touched.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (HasDuplicate)
                {
                    return Items.Any(i => i.IsVisible);
                }
                return false;
            }
        }

        /// <summary>
        /// Call this after member visibility or deletion state changes, because IsVisible is
        /// computed and raises no notice by itself.
        /// </summary>
        public void UpdateVisibility()
        {
            NotifyPropertyChanged("IsVisible");
        }
    }
}
