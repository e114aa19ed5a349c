/*
 * A category node in the tag tree keeps its check box in step with its children in both
 * directions. Setting IsCheckBoxSelected pushes the new value down through every descendant,
 * notifies the main window, and then asks the parent to recompute its own state.
 * UpdateCheckBoxSelected recomputes a node from its children and walks up to the root.
 * DisplayString shows the total file count of the child tags.
 */
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

namespace BraveRex
{
    public class ParentAITag : AITagBase
    {
        private ObservableCollection<AITagBase> itemsCollection = new ObservableCollection<AITagBase>();
        public ObservableCollection<AITagBase> ItemsCollection
        {
            get
            {
                return this.itemsCollection;
            }
            set
            {
                this.itemsCollection = value;
            }
        }

        /// <summary>
        /// Sums Files.Count over ChildTags, which is not ItemsCollection, and skips tags whose
        /// Files is null. For example, two children with 3 and 2 files show "Name (5)". With zero
        /// files the count is shown only when IsResult is true.
        /// </summary>
        public override string DisplayString
        {
            get
            {
                var files = 0;
                foreach (AITag tag in ChildTags)
                {
                    if (tag.Files != null)
                    {
                        files += tag.Files.Count;
                    }
                }
                return this.IsResult || files > 0 ? string.Format("{0} ({1})", this.DisplayName, files) : this.DisplayName;
            }
        }

        public override bool IsCategory
        {
            get
            {
                return true;
            }
        }

        public override bool IsCheckBoxSelected
        {
            get
            {
                return isCheckBoxSelected;
            }
            set
            {
                // Assigning the current value again raises no event and starts no cascade.
                if (this.isCheckBoxSelected != value)
                {
                    isCheckBoxSelected = value;
                    OnPropertyChanged("IsCheckBoxSelected");
                    foreach (var item in this.ItemsCollection)
                    {
                        // Children are updated through SetCheckBoxSelected rather than through
                        // this setter, so each child does not start its own cascade or its own
                        // main-window notice.
                        this.SetItemSelected(item, isCheckBoxSelected);                    
                    }

                    var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                    if (mainWindow != null)
                    {                        
                        mainWindow.SelectChanged();
                    }
                                    
                    // This runs after the descendants have been updated, so the parent recomputes
                    // from the new child states.
                    if (this.Parent != null)
                    {
                        this.Parent.UpdateCheckBoxSelected();
                    }
                }
            }
        }

        /// <summary>
        /// Works depth first: it sets the item itself, then recurses into the ItemsCollection of a
        /// nested ParentAITag, so every level below the starting node receives the same value.
        /// </summary>
        public void SetItemSelected(AITagBase item, bool isCheckBoxSelected)
        {
            item.SetCheckBoxSelected(isCheckBoxSelected);
            ParentAITag parent = item as ParentAITag;
            if (parent != null)
            {
                foreach (var _item in parent.ItemsCollection)
                {
                    SetItemSelected(_item, isCheckBoxSelected);
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly, so no downward cascade and no main-window notice
        /// happen here. An empty ItemsCollection counts as all selected because All returns true on
        /// an empty sequence. The recursion continues until a node with no Parent is reached.
        /// </summary>
        public void UpdateCheckBoxSelected()
        {
            if (ItemsCollection.All<AITagBase>(item => item.IsCheckBoxSelected))
            {
                isCheckBoxSelected = true;
            }
            else
            {
                isCheckBoxSelected = false;
            }
            OnPropertyChanged("IsCheckBoxSelected");
            if (this.Parent != null)
            {
                Parent.UpdateCheckBoxSelected();
            }
        }
    }
}
