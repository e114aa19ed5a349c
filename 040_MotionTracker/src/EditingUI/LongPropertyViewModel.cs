/*
 * Presents an integer effect property (its range, step and current value) for binding, and casts
 * the base class's model to FXPropertyLong on every read and write. Writing a different Value runs
 * a fixed sequence. First, a usage event is recorded if the owning effect row is hidden and is a
 * mosaic or blur effect. Next, the model is updated, wrapped in a History undo unit unless an
 * outer action already owns one. Last, a PropertyValueChangeEvent is published carrying the
 * effect's data model, property name, index and new value.
 */
using System.Windows.Controls;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.EffectProperties.Interface;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace MotionTracker.EditingUI
{
    public abstract class LongPropertyViewModel : PropertyBaseViewModel
    {
        public LongPropertyViewModel(FXPropertyLong property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
        }

        public virtual int Max
        {
            get
            {
                return ((FXPropertyLong)model).Max;
            }
        }

        public virtual int Min
        {
            get
            {
                return ((FXPropertyLong)model).Min;
            }
        }

        public virtual int Step
        {
            get
            {
                return ((FXPropertyLong)model).Step;
            }
        }

        public virtual int Value
        {
            get
            {
                return ((FXPropertyLong)model).Value;
            }
            set
            {
                // Equal writes are ignored, so a binding that pushes back the current value
                // creates no history entry and no event.
                if (Value != value)
                {
                    if (Parent is PropertyEffectItemViewModel)
                    {
                        PropertyEffectItemViewModel propertyEffectItemVM = Parent as PropertyEffectItemViewModel;
                        // IsVisible is read before the model changes, so the event records the
                        // first edit made while the effect row is still hidden.
                        if (propertyEffectItemVM != null && !propertyEffectItemVM.IsVisible)
                        {
                            if (propertyEffectItemVM.ID == EffectGuids.Mosaic)
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add mosaic effect");
                            }
                            else if (propertyEffectItemVM.ID == EffectGuids.Blur)
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add blur effect");
                            }
                        }
                    }
                    // When isPartOfAction is set, the caller owns the History transaction. Start
                    // here stays paired with the Commit below, and both wrap the model write and
                    // the event publication.
                    if (!isPartOfAction)
                    {
                        History.Start("Value", GetEffectPropertiesChangedAction(), true);
                        NotifyStartPropertyChange();
                    }

                    ((FXPropertyLong)model).Value = value;

                    if (Parent is PropertyEffectItemViewModel)
                    {
                        VisualItemViewModel item = (Parent as PropertyEffectItemViewModel).Model;
                        if (item != null)
                        {
                            // The event goes out inside the open transaction, before Commit. The
                            // item is taken as an EffectItemViewModel to reach its DataModel.
                            EditingSolution.GetEvent<PropertyValueChangeEvent>().Publish(
                                new PropertyValueChangeEventArgs((item as EffectItemViewModel).DataModel,
                                    ((FXPropertyLong)model).Name, (int)((FXPropertyLong)model).NeeIndex, value));
                        }
                    }
                    if (!isPartOfAction)
                    {
                        History.Commit();
                    }
                }
            }
        }

    }
}
