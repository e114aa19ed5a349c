/*
 * Base view model for timeline items whose model is an AVFileItem. StreamIndex reads and writes
 * the model's stream index through the shared _model field, and disposal defers entirely to the
 * base class.
 */
using SelleVan.Common;
using SelleVan.Editing;


namespace MotionTracker.EditingUI
{
    public abstract class AVFileItemViewModel : SourceItemViewModel
    {
        public AVFileItemViewModel(AVFileItem item, TreeViewItemViewModel parent)
            : base(item, parent)
        {
        }

        public int StreamIndex
        {
            get { return (_model as AVFileItem).StreamIndex; }
            set { (_model as AVFileItem).StreamIndex = value; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

    }
}
