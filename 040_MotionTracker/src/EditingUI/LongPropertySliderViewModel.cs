/*
 * Adds drag grouping to a long property shown as a slider. When the template loads, the thumb
 * named SliderThumb is found and its drag start and end are hooked, so one drag becomes a single
 * history step. Unloading unhooks the same handlers.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace MotionTracker.EditingUI
{
    public class LongPropertySliderViewModel : LongPropertyViewModel
    {
        public LongPropertySliderViewModel(FXPropertyLong property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnDataTypeUILoaded(object sender)
        {
            // FindChildByName searches the loaded element for the thumb; if none is found, drags
            // are not grouped and each value change records its own step.
            Thumb Thumb = FrameworkElementExtension.FindChildByName((FrameworkElement)sender, "SliderThumb") as Thumb;
            if (Thumb != null)
            {
                Thumb.DragStarted += new DragStartedEventHandler(this.sliderThumb_DragStarted);
                Thumb.DragCompleted += new DragCompletedEventHandler(this.sliderThumb_DragCompleted);
            }
        }

        protected override void OnDataTypeUIUnLoaded(object sender)
        {
            Thumb Thumb = FrameworkElementExtension.FindChildByName((FrameworkElement)sender, "SliderThumb") as Thumb;
            if (Thumb != null)
            {
                Thumb.DragStarted -= new DragStartedEventHandler(this.sliderThumb_DragStarted);
                Thumb.DragCompleted -= new DragCompletedEventHandler(this.sliderThumb_DragCompleted);
            }
        }

        private void sliderThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // isPartOfAction is set before Start so that value writes during the drag join this
            // step; DragCompleted commits the step and clears the flag, so the two handlers must
            // stay paired.
            this.isPartOfAction = true;
            History.Start("Value", GetEffectPropertiesChangedAction(), true);
            this.NotifyStartPropertyChange();
        }

        private void sliderThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            History.Commit();
            this.isPartOfAction = false;
        }
    }
}
