/*
 * Models one node of a device folder tree shown as an expandable list. Each node owns an
 * ObservableCompositeCollection seeded with the node itself. Expanding appends the composite
 * collections of its subfolders after that first entry, and collapsing removes them again. Level
 * is counted from the root; it selects the icon, and only level 2 nodes are checkable.
 */
using Ellemex.Framework.Picker.ViewModels;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Elnolin.ViewModels
{
    public class DeviceFolderItemViewModel : NotifyPropertyChangedImpl
    {
        private bool isExpanded;
        /// <summary>
        /// Index 0 always holds this node; entries from index 1 are subfolders' composites and are
        /// present only while expanded.
        /// </summary>
        private readonly ObservableCompositeCollection<DeviceFolderItemViewModel> foldersTree;

        /// <summary>
        /// All child nodes, whether or not they are currently shown in foldersTree.
        /// </summary>
        private ObservableCollection<DeviceFolderItemViewModel> subfolders = new ObservableCollection<DeviceFolderItemViewModel>();

        public DeviceFolderItemViewModel(DeviceFolderItemViewModel parentItem, string path, string displayName)
        {
            try
            {
                if (parentItem != null)
                {
                    // Depth grows by one per generation; a folder under a drive under the root
                    // gets 2 and becomes checkable.
                    this.Level = parentItem.Level + 1;
                }
                else
                {
                    this.Level = 0;
                }

                // Passing this seeds the composite with the node itself at index 0.
                this.foldersTree = new ObservableCompositeCollection<DeviceFolderItemViewModel>(this);
                this.Path = path;
                this.DisplayName = displayName;
                this.Parent = parentItem;
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }
        }

        public int Level
        {
            get;
            private set;
        }

        public IList FoldersTree
        {
            get
            {
                return this.foldersTree;
            }
        }

        public DeviceFolderItemViewModel Parent
        {
            get;
            protected set;
        }

        public IList<DeviceFolderItemViewModel> Subfolders
        {
            get
            {
                return this.subfolders;
            }
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

        private bool isOpen;
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
            set
            {
                if (this.isOpen != value)
                {
                    this.isOpen = value;
                    this.ReportPropertyChanged("IsOpen");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                try
                {
                    // Only a real change expands or collapses, so setting true twice does not
                    // append the children twice.
                    if (value != this.isExpanded)
                    {
                        this.isExpanded = value;
                        if (this.isExpanded)
                        {
                            // Expand our children.
                            this.ExpandChildren();
                        }
                        else
                        {
                            // Collapse the children.
                            this.CollapseChildren();
                        }
                        this.ReportPropertyChanged("IsExpanded");
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceInformation(ex.ToString());
                }
            }
        }

        public bool IsExpandable
        {
            get
            {
                // Computed on each read and never announced through property change, so bindings
                // see added subfolders only when they read it again.
                return this.subfolders.Count > 0;
            }
        }

        public bool IsChecked
        {
            get;
            set;
        }

        public bool IsCheckable
        {
            get
            {
                if (this.Level == 2)
                    return true;
                return false;
            }
        }

        private void CollapseChildren()
        {
            // Remove all but the first element.
            try
            {
                // Removes everything from index 1 on, leaving the node itself, however many child
                // entries are shown.
                while (this.foldersTree.Content.Count > 1)
                {
                    this.foldersTree.Content.RemoveAt(1);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }
        }

        private void ExpandChildren()
        {
            // Add the children of our subfolders.
            try
            {
                foreach (DeviceFolderItemViewModel item in this.subfolders)
                {
                    // Adds each child's composite collection rather than the child, in subfolder
                    // order.
                    this.foldersTree.Content.Add(item.foldersTree);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }
        }

        public void AddSubfolders(Dictionary<string, bool> newItems)
        {
            if (newItems == null)
                return;

            foreach (var item in newItems)
            {
                // The path is plain concatenation with no separator inserted. Path E:\ and key
                // DCIM give E:\DCIM, but Path E:\DCIM and key 100 give E:\DCIM100.
                var viewmodel = new DeviceFolderItemViewModel(this, this.Path + item.Key, item.Key);
                viewmodel.IsChecked = item.Value;
                this.subfolders.Add(viewmodel);
                // Children added while expanded are shown at once; otherwise they appear on the
                // next expand.
                if (this.IsExpanded)
                {
                    this.foldersTree.Content.Add(viewmodel.foldersTree);
                }
            }
        }

        public void AddSubfolders(DeviceFolderItemViewModel folderItemView)
        {
            if (folderItemView == null)
                return;

            // The given node keeps its own Parent and Level; neither is changed to match this
            // node.
            this.subfolders.Add(folderItemView);
            if (this.IsExpanded)
            {
                this.foldersTree.Content.Add(folderItemView.foldersTree);
            }
        }

        public void Clear()
        {
            // The node itself is kept at index 0, so it still heads its own tree.
            this.CollapseChildren();
            // Dropping the subfolders makes IsExpandable false, while IsExpanded keeps its value.
            this.subfolders.Clear();
        }

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                // A new image source is created on each read.
                if (this.Level == 0)
                    return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/drive_usb_normal_16.png"), false);
                else if (this.Level == 1)
                    return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/Hard Drive_16.png"), false);
                else
                    return ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/folder_normal_16.png"), false);
            }
        }
    }
}
