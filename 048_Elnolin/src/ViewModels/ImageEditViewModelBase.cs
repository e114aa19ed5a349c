using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the image viewers (library, device, cloud preview): the pictures handed over by SetItems, the picture
    /// shown (the current item of <see cref="Items"/>), stepping through them, and the edit commands that a viewer
    /// offers or refuses.
    /// </summary>
    public abstract partial class ImageEditViewModelBase : MainViewModelBase, IItemInfoSupportingViewModel
    {
        private static readonly ICollectionView EmptyItems = CollectionViewSource.GetDefaultView(new List<IUIMediaItem>());

        private ICollectionView items = EmptyItems;
        private ImageEditMode imageEditMode = ImageEditMode.Normal;
        private bool isClipSelectionActive;
        private bool isItemInfoVisible;

        /// <summary>
        /// The pictures the viewer steps through; the current item is the picture shown.
        /// </summary>
        public ICollectionView Items
        {
            get { return items; }
        }

        /// <summary>
        /// The pictures as they were handed over (also those the viewer cannot show).
        /// </summary>
        public ICollectionView InternalItems
        {
            get { return items; }
        }

        /// <summary>
        /// The groups of the view the pictures came from (e.g. by day); null when they are not grouped.
        /// </summary>
        public GroupDescription GroupDescription { get; private set; }

        /// <summary>
        /// The picture shown.
        /// </summary>
        public IUIMediaItem SelectedItem
        {
            get { return items.CurrentItem as IUIMediaItem; }
        }

        public ImageEditMode ImageEditMode
        {
            get { return imageEditMode; }
        }

        /// <summary>
        /// Whether the editing controls are shown (the edit mode the viewer was opened in).
        /// </summary>
        public bool IsModificationControlVisible
        {
            get { return imageEditMode.IsModificationControlVisible; }
        }

        /// <summary>
        /// Whether the user is selecting a part of the picture (a crop); the picture-wide edits wait meanwhile.
        /// </summary>
        public bool IsClipSelectionActive
        {
            get { return isClipSelectionActive; }
            set
            {
                if (isClipSelectionActive != value)
                {
                    isClipSelectionActive = value;
                    ReportPropertyChanged(nameof(IsClipSelectionActive));
                }
            }
        }

        /// <summary>
        /// The edits of the picture shown (its file is written as each edit is applied).
        /// </summary>
        public ImageEditHistory EditHistory { get; private set; }

        /// <summary>
        /// Called after an edit has been written to the picture shown.
        /// </summary>
        internal void OnPictureEdited()
        {
            ReportPropertyChanged(nameof(SelectedItem));
        }

        /// <summary>
        /// The controller that shows the pictures on this PC (set by the viewer's playback).
        /// </summary>
        public PlaybackController LocalPlaybackController { get; protected set; }

        public virtual bool CanPlayTo
        {
            get { return true; }
        }

        public virtual bool IsAddToLibraryAvailable
        {
            get { return true; }
        }

        public virtual bool IsZoomVisible
        {
            get { return IsModificationControlVisible; }
        }

        public override bool IsSidebarVisible
        {
            get { return false; }
        }

        protected override string ContentType
        {
            get { return "ContentType.Image"; }
        }

        #region IItemInfoSupportingViewModel

        public virtual bool IsItemInfoEnabled
        {
            get { return SelectedItem != null; }
        }

        public bool IsItemInfoVisible
        {
            get { return isItemInfoVisible; }
            set
            {
                if (isItemInfoVisible != value)
                {
                    isItemInfoVisible = value;
                    ReportPropertyChanged(nameof(IsItemInfoVisible));
                }
            }
        }

        public IEnumerable SelectedItems
        {
            get { return SelectedItem == null ? new object[0] : new object[] { SelectedItem }; }
        }

        public bool IsSingleSelection
        {
            get { return SelectedItem != null; }
        }

        public bool IsEmptySelection
        {
            get { return SelectedItem == null; }
        }

        public SelectionSource SelectionSource
        {
            get { return SelectionSource.Library; }
        }

        IEnumerable ISelectionProvider.Items
        {
            get { return items; }
        }

        GroupDescription ISelectionProvider.Description
        {
            get { return GroupDescription; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return items.SortDescriptions.Count > 0 ? items.SortDescriptions[0] : (SortDescription?)null; }
        }

        public event EventHandler SelectionChanged;

        #endregion

        /// <summary>
        /// Hands the viewer its pictures: the current item of the view is the picture shown first.
        /// </summary>
        public void SetItems(ICollectionView newItems, ImageEditMode mode, GroupDescription groupDescription = null)
        {
            if (newItems == null)
            {
                throw new ArgumentNullException(nameof(newItems));
            }

            items.CurrentChanged -= Items_CurrentChanged;
            items = newItems;
            imageEditMode = mode;
            GroupDescription = groupDescription;
            if (items.CurrentItem == null)
            {
                items.MoveCurrentToFirst();
            }

            items.CurrentChanged += Items_CurrentChanged;
            OnSelectedItemChanged();
            ReportPropertyChanged(nameof(Items), nameof(InternalItems), nameof(ImageEditMode), nameof(IsModificationControlVisible),
                nameof(IsZoomVisible), nameof(SelectedItem), nameof(SelectedItems), nameof(IsItemInfoEnabled));
        }

        /// <summary>
        /// Shows the picture (one of the viewer's items); with moveCurrent the items' current position follows it.
        /// </summary>
        public void SetNewSelectedItem(IUIMediaItem item, bool moveCurrent)
        {
            if (item == null || item == SelectedItem)
            {
                return;
            }

            if (moveCurrent || !items.Cast<object>().Contains(item))
            {
                items.MoveCurrentTo(item);
            }
        }

        public virtual ICommand RotateRightCommand
        {
            get { return CreateEditCommand(new RotateRightOperation()); }
        }

        public virtual ICommand RotateLeftCommand
        {
            get { return CreateEditCommand(new RotateLeftOperation()); }
        }

        public virtual ICommand FlipHorizontalCommand
        {
            get { return new FlipOperationCommand(this, new FlipHorizontalOperation()); }
        }

        public virtual ICommand FlipVerticalCommand
        {
            get { return new FlipOperationCommand(this, new FlipVerticalOperation()); }
        }

        /// <summary>
        /// Whether the viewer's pictures can be played as a quick slideshow (the mode allows it and there are pictures).
        /// </summary>
        protected virtual bool CanPlayQuickSlideshow()
        {
            return imageEditMode.CanPlayQuickSlideshow && !items.IsEmpty;
        }

        private void OnSelectedItemChanged()
        {
            EditHistory = SelectedItem == null ? null : new ImageEditHistory(SelectedItem);
        }

        /// <summary>
        /// A command that applies the edit to the picture shown (not while a part of it is selected).
        /// </summary>
        protected ICommand CreateEditCommand(ImageEditOperation operation)
        {
            return new ImmediateOperationCommand(this, operation);
        }

        private void Items_CurrentChanged(object sender, EventArgs e)
        {
            OnSelectedItemChanged();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ReportPropertyChanged(nameof(SelectedItem), nameof(SelectedItems), nameof(IsEmptySelection), nameof(IsSingleSelection), nameof(IsItemInfoEnabled));
        }
    }
}
