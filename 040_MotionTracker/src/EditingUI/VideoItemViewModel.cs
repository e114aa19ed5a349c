/*
 * Presents one video clip of the timeline to the editing UI and derives what it shows from two
 * sources. Frame images come from the model viewed as an IVideoTrackItem. Width, height and aspect
 * ratio come from the media asset resolved through the model's AssetID, with fixed fallbacks when
 * that asset is null. Items grouped as picture-in-picture refuse cut, roll, slip and trim and do
 * not count as video content. The right-click menu is rebuilt from MenuActions, which
 * ContextMenu_Opened clears before the base handler runs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Movie.Interface;

namespace MotionTracker.EditingUI
{
    public class VideoItemViewModel : AVFileItemViewModel
    {
        public VideoItemViewModel(VideoItem item, TreeViewItemViewModel parent)
            : base(item, parent)
        {
        }

        /// <summary>
        /// The first frame serves as the thumbnail, so both properties report the same frame.
        /// </summary>
        public override FrameSource ThumbnailSource
        {
            get
            {
                return FirstFrame;
            }
        }

        public FrameSource FirstFrame
        {
            // The model is expected to implement IVideoTrackItem; if it does not, the as-cast
            // yields null and this access throws, as do LastFrame and SerialFrames.
            get { return (_model as IVideoTrackItem).FirstFrame; }
        }

        public FrameSource LastFrame
        {
            get { return (_model as IVideoTrackItem).LastFrame; }
        }


        public ObservableCollection<FrameSource> SerialFrames
        {
            get { return (_model as IVideoTrackItem).SerialFrames; }
        }

        /// <summary>
        /// Falls back to 1, not 0, when the asset ID does not resolve to a media asset; Height
        /// below follows the same rule.
        /// </summary>
        public int Width
        {
            get
            {
                IMediaAsset asset = _model.AssetID.MediaAsset;
                return asset != null ? asset.Resolution.Width : 1;
            }
        }

        public int Height
        {
            get
            {
                IMediaAsset asset = _model.AssetID.MediaAsset;
                return asset != null ? asset.Resolution.Height : 1;
            }
        }

        /// <summary>
        /// With no resolved asset the ratio defaults to 16:9; otherwise the asset's own ratio is
        /// converted with ToAspectRatio.
        /// </summary>
        public AspectRatio AspectRatio
        {
            get
            {
                IMediaAsset asset = _model.AssetID.MediaAsset;
                return asset != null ? asset.AspectRatio.ToAspectRatio() : AspectRatio.AR16_9;
            }
        }

        #region Editing
        /// <summary>
        /// A picture-in-picture group is never treated as video content; every other item is judged
        /// by TimelineHelper from the underlying data model.
        /// </summary>
        internal override bool IsVideoContent
        {
            get
            {
                if (_model.GroupType == ItemGroupType.PicInPic)
                    return false;

                return TimelineHelper.IsVideoContent(base.DataModel);
            }
        }
        #endregion

        #region edit menu
        /// <summary>
        /// CanCut, CanRoll, CanSlip and CanTrim share one rule: false only for picture-in-picture
        /// groups and true for everything else.
        /// </summary>
        public override bool CanCut
        {
            get
            {
                if (_model.GroupType == ItemGroupType.PicInPic)
                    return false;

                return true;
            }
        }

        public override bool CanRoll
        {
            get
            {
                if (_model.GroupType == ItemGroupType.PicInPic)
                    return false;

                return true;
            }
        }

        public override bool CanSlip
        {
            get
            {
                if (_model.GroupType == ItemGroupType.PicInPic)
                    return false;

                return true;
            }
        }

        public override bool CanTrim
        {
            get
            {
                if (_model.GroupType == ItemGroupType.PicInPic)
                    return false;

                return true;
            }
        }
        #endregion
        protected override void OnMouseDoubleClicked(object sender)
        {
            ItemGroupType type = GroupType;
        }

        /// <summary>
        /// The first entry depends on the clip. A SourceItem that already has a pillar-box effect
        /// gets a single undo entry. Any other item gets a black-bar submenu with three choices:
        /// this clip, all clips, or newly added clips.
        /// </summary>
        protected override void InitContextMenu()
        {

            if (_model is SourceItem && (_model as SourceItem).IsExistPillarBoxEffect)
            {
                MenuActions.Add(new MenuItemSource(ClipMenuStringUndoRidBlackBars,
                    TimelineCommands.UndoRidBlackBarsCommand,
                    _model, false));

            }
            else
            {
                MenuItemSource ridBlackBarsMenuItem = new MenuItemSource(ClipMenuStringRidBlackBars,
                   TimelineCommands.RidBlackBarsMasterCommand,
                   _model, false);
                ridBlackBarsMenuItem.Items.Add(new MenuItemSource(ClipMenuRemoveFromThisClipOnly,
                    TimelineCommands.RidBlackBarsCommand,
                    _model, false));
                // Unlike the "this clip only" entry, the all-clips entry is built without the
                // model.
                ridBlackBarsMenuItem.Items.Add(new MenuItemSource(ClipMenuRemoveFromAllClips, TimelineCommands.RidBlackBarsForAllClipsCommand, false));
                bool autoClip = EditingSolution.Configuration.Editing.IsAutoRemoveBlackBar;
                // The checkable entry starts in the state of the configured auto-remove-black-bar
                // setting.
                ridBlackBarsMenuItem.Items.Add(new CheckableMenuItemSource(ClipMenuApplyToNewlyAddedClips, TimelineCommands.RidBlackBarsForApplyNewClipsCommand, true, autoClip));
                MenuActions.Add(ridBlackBarsMenuItem);
            }

            MenuActions.Add(new MenuItemSource(ClipMenuStringTrim,
                TimelineCommands.PreTrimCommand,
                _model, false));

            // Null entries are placed between groups of menu items.
            MenuActions.Add(null);

            // Ungroup is offered only for picture-in-picture groups.
            if (base.GroupType == ItemGroupType.PicInPic)
            {
                MenuActions.Add(new MenuItemSource(MotionTracker.MTResources.Strings.GetString("EditingUI.UnGroupPip"),
                    TimelineCommands.UnGroupCommand, _model, false));
            }

            if (CanUnlinkItems())
            {
                // The entry is kept in _linkedMenuItem and is disabled while
                // IsGroupForRidBlackEdge is true.
                _linkedMenuItem = new MenuItemSource(SourceItemViewModel.UnlinkCommandContent,
                    ILinkItemCommand, false);
                _linkedMenuItem.IsEnabled = !IsGroupForRidBlackEdge;
                MenuActions.Add(_linkedMenuItem);
            }

            // Kept in _showKeyframeMenuItem; the label it starts with is the hide-effect-track
            // string.
            _showKeyframeMenuItem = new MenuItemSource(ClipMenuStringHideEffectTrack,
                IShowKeyframeCommand, false);
            MenuActions.Add(_showKeyframeMenuItem);
            MenuActions.Add(new MenuItemSource(ClipMenuStringDeleteAllEffects,
                TimelineCommands.DelecteAllEffectsCommand, false));
            MenuActions.Add(null);
            MenuActions.Add(new MenuItemSource(ClipMenuStringCut,
                TimelineCommands.CutItemsCommand, false));

            MenuActions.Add(new MenuItemSource(ClipMenuStringCopy,
                TimelineCommands.CopyItemsCommand, false));

            MenuActions.Add(new MenuItemSource(ClipMenuStringPaste,
                IPasteItemsCommand, false));

            MenuActions.Add(null);

            MenuActions.Add(new MenuItemSource(ClipMenuStringDelete,
                TimelineCommands.DeleteItemsCommand, false));

            // Reuses DeleteItemsCommand but passes TrackOperateMode.Ripple, which separates it
            // from the plain delete above.
            MenuActions.Add(new MenuItemSource(ClipMenuStringDeleteAndCloseGap,
                TimelineCommands.DeleteItemsCommand,
                TrackOperateMode.Ripple, false));

            // The parent entry has a null command and only holds the marker submenu.
            MenuItemSource clipMarkerMenuitem = new MenuItemSource(ClipMenuStringClipMarker, null, false);

            clipMarkerMenuitem.Items.Add(new ClipMarkerMenuItemSource(ClipMenuStringSetMarker, ISetClipMarkerCommand, null));

            clipMarkerMenuitem.Items.Add(new MenuItemSource(ClipMenuStringPreviousMarker, IPreviousClipMarkerCommand, false));

            clipMarkerMenuitem.Items.Add(new MenuItemSource(ClipMenuStringNextMarker, INextClipMarkerCommand, false));

            clipMarkerMenuitem.Items.Add(new MenuItemSource(ClipMenuStringDeleteMarker, IDeleteClipMarkerCommand, false));

            clipMarkerMenuitem.Items.Add(new MenuItemSource(ClipMenuStringDeleteAllMarkers, IDeleteAllClipMarkersCommand, false));

            MenuActions.Add(clipMarkerMenuitem);
        }

        protected override void OnModelPropertyChanged(string name)
        {
            base.OnModelPropertyChanged(name);
            // Only a LeftOffset change refreshes the thumbnails; every other property name gets
            // the base handling alone.
            if ("LeftOffset" == name)
            {
                ItemEventHelper.UpdateThumbnails();
            }
        }

        protected override void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // MenuActions is emptied first, so whatever the base handler adds starts from an empty
            // list rather than from the previous opening.
            MenuActions.Clear();
            base.ContextMenu_Opened(sender, e);
            TimelineCommands.ReadjustToRhythmCommand.RaiseCanExecuteChanged();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
