/*
 * Base for property-tree nodes that wrap a VisualItemViewModel, giving subclasses the wrapped
 * model, its display name and the editing history.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;

namespace MotionTracker.EditingUI
{
    public abstract class PropertyItemBaseViewModel : TreeViewItemViewModel
    {
        protected VisualItemViewModel model;
        private History history;

        public PropertyItemBaseViewModel(VisualItemViewModel model, TreeViewItemViewModel parent)
            : base(parent)
        {
            this.model = model;
            if (parent is PropertyViewModel)
            {
                this.history = ((PropertyViewModel)parent).History;
            }
        }

        public virtual string Name
        {
            get
            {
                return this.model.Name;
            }
        }

        public VisualItemViewModel Model
        {
            get { return this.model; }
        }

        internal History History
        {
            get
            {
                // Resolved on every access from the current editing solution, so nodes record into
                // whichever history is current at the moment of the edit.
                return EditingViewSolution.Current.History;
            }
        }
    }
}
