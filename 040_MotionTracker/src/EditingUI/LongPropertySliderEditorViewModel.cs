/*
 * A LongPropertySliderViewModel with no behaviour of its own; all value, history and slider-drag
 * handling is inherited.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    public class LongPropertySliderEditorViewModel : LongPropertySliderViewModel
    {
        public LongPropertySliderEditorViewModel(FXPropertyLong property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
        }
    }
}
