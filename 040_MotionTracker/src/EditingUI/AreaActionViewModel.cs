/*
 * Presents one AreaActionItem as a tree item under a PreviewViewModel, exposing its category,
 * position and id as read-only values. Each getter reads the wrapped model on every access, so the
 * values follow later changes to the item and no copy is kept here.
 */
using SelleVan.Editing;
using SelleVan.Common;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    public class AreaActionViewModel : TreeViewItemViewModel
    {
        private Track _modelTrack = null;
        private AreaActionItem _model = null;

        #region Constructor
        public AreaActionViewModel(Track modelTrack, AreaActionItem model, PreviewViewModel parent)
            : base(parent)
        {
            _modelTrack = modelTrack;
            _model = model;
        }
        #endregion

        #region Properties
        public string Category
        {
            get { return _model.Category; }
        }

        public double X
        {
            get
            {
                return _model.X;
            }
        }

        public double Y
        {
            get
            {
                return _model.Y;
            }
        }

        public AreaActionItem Model
        {
            get { return _model; }
        }

        public SelleVan.Movie.Interface.ItemId ItemID
        {
            get { return _model.ItemID; }
        }

        /// <summary>
        /// Not per item: read from the shared tracker options' timeline on each get, so every
        /// instance reports the same width and height.
        /// </summary>
        public double ResolutionWidth
        {
            get { return EditingSolution.TrackerOption.timeline.width; }
        }

        public double ResolutionHeight
        {
            get { return EditingSolution.TrackerOption.timeline.height; }
        }
        #endregion
    }
}
