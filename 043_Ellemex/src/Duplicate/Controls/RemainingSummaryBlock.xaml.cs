/*
 * Summary block for the duplicates left after a clean-up. It shows a title chosen by summary type,
 * the remaining size and a file count, all read from the ISummary passed to the constructor. The
 * private helpers rebuild the summary's displayed groups from its source groups and keep only
 * items not marked deleted. Before that, deleted items are checked again against the disk and the
 * recycle bin. The control is its own DataContext, so XAML binds to its dependency properties
 * directly.
 */
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// RemainingSummaryBlock.xaml 的交互逻辑
    /// </summary>
    public partial class RemainingSummaryBlock : UserControl
    {
        /// <summary>
        /// Set only by the ISummary constructor; the parameterless constructor leaves it null.
        /// </summary>
        private ISummary summary;

        #region Intialization
        /// <summary>
        /// Initialize runs before InitializeComponent, so the texts are already set when the XAML
        /// loads.
        /// </summary>
        public RemainingSummaryBlock(ISummary summary)
        {
            this.summary = summary;
            
            Initialize();
            InitializeComponent();
            this.DataContext = this;
        }

        public RemainingSummaryBlock()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        private void Initialize()
        {
            // Summary types other than Similar and Exact leave Title empty.
            switch (summary.SummaryType)
            {
                case SummaryTypeEnum.Similar:
                    Title = Strings.IDS_SUMMARY_VIEW_REMAINING_SIMILAR_IMAGES;
                    break;
                case SummaryTypeEnum.Exact:
                    Title = Strings.IDS_SUMMARY_VIEW_REMAINING_EXACT_DUPLICATES;
                    break;
            }
            SizeText = Helper.BytesConvertHelper.ByteToString(summary.RemainingDuplicatesBytes);
            // Singular only for exactly one file: 1 gives "1 " followed by IDS_FILE, while 0 or 3
            // use IDS_FILES.
            FilesNumText = summary.RemainingDuplicatesNum == 1 ? summary.RemainingDuplicatesNum + " " + Strings.IDS_FILE : summary.RemainingDuplicatesNum + " " + Strings.IDS_FILES;
        }
        #endregion
        #region Public Property
        public string FilesNumText
        {
            get { return (string)GetValue(FilesNumTextProperty); }
            set { SetValue(FilesNumTextProperty, value); }
        }

        public static readonly DependencyProperty FilesNumTextProperty = DependencyProperty.Register(
            "FilesNumText", typeof(string), typeof(RemainingSummaryBlock), new PropertyMetadata(string.Empty));

        public string SizeText
        {
            get { return (string)GetValue(SizeTextProperty); }
            set { SetValue(SizeTextProperty, value); }
        }

        public static readonly DependencyProperty SizeTextProperty = DependencyProperty.Register(
            "SizeText", typeof(string), typeof(RemainingSummaryBlock), new PropertyMetadata(string.Empty));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(RemainingSummaryBlock), new PropertyMetadata(string.Empty));

        public string SizeTooltip
        {
            get { return (string)GetValue(SizeTooltipProperty); }
            set { SetValue(SizeTooltipProperty, value); }
        }

        public static readonly DependencyProperty SizeTooltipProperty = DependencyProperty.Register(
            "SizeTooltip", typeof(string), typeof(RemainingSummaryBlock), new PropertyMetadata(string.Empty));

        /// <summary>
        /// This command and CheckCommand default to null, and nothing in this class invokes them,
        /// so whoever sets them decides what they do.
        /// </summary>
        public System.Windows.Input.ICommand RemainingCheck
        {
            get { return (ICommand)GetValue(RemainingCheckProperty); }
            set { SetValue(RemainingCheckProperty, value); }
        }
        public static readonly DependencyProperty RemainingCheckProperty = DependencyProperty.Register(
           "RemainingCheck", typeof(ICommand), typeof(RemainingSummaryBlock), new PropertyMetadata(null));

        public ICommand CheckCommand
        {
            get { return (ICommand)GetValue(CheckCommandProperty); }
            set { SetValue(CheckCommandProperty, value); }
        }
        public static readonly DependencyProperty CheckCommandProperty = DependencyProperty.Register(
             "CheckCommand", typeof(ICommand), typeof(RemainingSummaryBlock), new PropertyMetadata(null));
        #endregion
        #region Private Method

        /// <summary>
        /// Clears IsDeleted on items that still exist as a file or folder and are not among the
        /// recycle bin entries from RecycleRestoreManager; paths are matched as exact strings. The
        /// Any check first skips reading the recycle bin when no deleted path exists. Items found
        /// in the recycle bin stay deleted even though their path exists.
        /// </summary>
        private void UpdateItems()
        {
            if (summary.ResultDup.DeletedItems.Any(item => File.Exists(item.Path) || Directory.Exists(item.Path)))
            {
                var recycled = new HashSet<string>(Helper.RecycleRestoreManager.GetAllFiles());
                // ToList takes a snapshot before the loop changes IsDeleted.
                foreach (var item in summary.ResultDup.DeletedItems.Where(item => !recycled.Contains(item.Path)).ToList())
                {
                    if (File.Exists(item.Path) || Directory.Exists(item.Path))
                        item.IsDeleted = false;
                }
            }
        }

        /// <summary>
        /// Replaces ResultDup.Items with new groups built from SourceItems: one per source group
        /// that still has duplicates, holding only items not marked deleted. UpdateItems runs first
        /// so those flags match the disk. A group whose items were all deleted is still added, with
        /// no items.
        /// </summary>
        private void InitializeRemainingDuplicate()
        {
            UpdateItems();
            summary.ResultDup.Items.Clear();
            foreach (var dupItem in summary.ResultDup.SourceItems)
            {
                if (dupItem.HasDuplicate)
                {
                    var remainingItems = dupItem.Items.Where(i => !i.IsDeleted);
                    DupItem newItem;

                    // For Similar summaries, each source group must be a SimilarDupItem, because
                    // the result of the as cast is used at once. Its mode, place and position are
                    // copied to the new group.
                    if (summary.SummaryType == SummaryTypeEnum.Similar)
                    {
                        var imageItem = dupItem as SimilarDupItem;
                        var similarMode = imageItem.SimilarMode;
                        var place = imageItem.Place;
                        var position = imageItem.Position;
                        newItem = new SimilarDupItem()
                        {
                            SimilarMode = similarMode,
                            Place = place,
                            Position = position,
                        };
                    }
                    else
                    {
                        newItem = new DupItem();
                    }
                    foreach (var item in remainingItems)
                    {
                        // The SimilarFileItem test comes first, so an item that matches it never
                        // reaches the FileItem branch. SuperGroup here is still the source group,
                        // because it is reassigned only at the end of the loop body.
                        if (item is SimilarFileItem)
                        {
                            SimilarFileItem tmp = item as SimilarFileItem;
                            if (tmp.SuperGroup.HasDuplicate && !tmp.IsInDuplicateFolder)
                            {
                                newItem.Items.Add(item);
                                
                            }
                            else if (tmp.IsInDuplicateFolder)
                            {
                                // An item in a duplicate folder is added itself when the folder's
                                // group or its own group has duplicates; otherwise its
                                // ItemToDisplay is added in its place.
                                if (tmp.DuplicateFolder.SuperGroup.HasDuplicate || tmp.SuperGroup.HasDuplicate)
                                {
                                    newItem.Items.Add(tmp);
                                }
                                else
                                {
                                    newItem.Items.Add(tmp.ItemToDisplay);
                                }
                               
                            }
                            else
                            {
                                // The group has no duplicates and the item is not in a duplicate
                                // folder, so ItemToDisplay is added instead of the item.
                                newItem.Items.Add((tmp).ItemToDisplay);
                            }
                            
                        }
                        else if(item is FileItem)
                        {
                            // A file inside a duplicate folder takes the folder's IsDelete value
                            // before it is added.
                            if((item as FileItem).DuplicateFolder != null)
                            {
                                (item as FileItem).IsDelete = (item as FileItem).DuplicateFolder.IsDelete;
                            }
                            newItem.Items.Add(item);
                        }
                        else if(item is FolderItem)
                        {
                            newItem.Items.Add(item);
                        }
                        // The original item, not an ItemToDisplay added in its place, moves to the
                        // new group; items of any other type are not added but still move.
                        item.SuperGroup = newItem;
                    }

                    newItem.Title = dupItem.Title;                   
                    summary.ResultDup.Items.Add(newItem);
                }
            }
        }
        #endregion


    }
}
