/*
 * Exposes an enum effect property to the editing UI. Value reads and writes the integer held by
 * the wrapped FXPropertyEnum and wraps each real change in one history step. Items passes through
 * the model's string list.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;
using System.Collections.Generic;

namespace MotionTracker.EditingUI
{
    public sealed class EnumPropertyViewModel : PropertyBaseViewModel
    {
        public EnumPropertyViewModel(FXPropertyEnum property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
        }

        public int Value
        {
            get
            {
                return ((FXPropertyEnum)this.model).Value;
            }
            set
            {
                // An equal value skips the history step and the notification entirely.
                if (Value != value)
                {
                    History.Start("Value", GetEffectPropertiesChangedAction(), true);
                    this.NotifyStartPropertyChange();
                    ((FXPropertyEnum)this.model).Value = value;
                    History.Commit();                    
                }
            }
        }

        public List<string> Items
        {
            // Because this is an as-cast, a model of another type surfaces as a
            // NullReferenceException here rather than as an InvalidCastException.
            get { return (this.model as FXPropertyEnum).Items; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
