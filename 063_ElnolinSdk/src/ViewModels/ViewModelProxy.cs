/*
 * Defines string keys for the photobook view modes and a proxy that stands for a view model by its
 * view-mode key. The proxy looks up the view model lazily in Locator and forwards drag-and-drop
 * calls to it. A drop is refused when the proxy was built with canDrop false or the trial license
 * has expired; otherwise the target's answer is reduced to 0 or 1. Proxies compare equal by view
 * mode, so a proxy can be matched against a plain key string or against another proxy.
 */
using System;
using System.Windows;
using Ellemex.Library;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    public static class PhotobookViewMode
	{
		public const string ListItemView = "PhotobookViewMode.ListItemView";
        public const string Browsing = "Photobook.Browsing";
        public const string Creation = "Photobook.Creation";
        public const string Editing = "Photobook.Editing";
        public const string Order = "Photobook.Order";
        public const string Shop = "Photobook.Shop";
        public const string Details = "Photobook.Details";
        public const string ProductSelection = "Photobook.ProductSelection";

		/// <summary>
		/// True for the photobook workflow modes; ListItemView is not counted among them.
		/// </summary>
		public static bool IsInPhotobookView(string viewMode)
		{
			return viewMode == Browsing   ||
				   viewMode == Creation   ||
				   viewMode == Editing    ||
				   viewMode == Order      ||
				   viewMode == Shop       ||
				   viewMode == Details    ||
				   viewMode == ProductSelection;
		}
	}

	public class ViewModelProxy : ICheckableDropTarget, IDropTarget
    {
        /// <summary>
        /// Drops are accepted by default.
        /// </summary>
        public ViewModelProxy(string viewMode)
        {
            this.viewMode = viewMode;
            this.canDropTarget = true;
        }

        public ViewModelProxy(string viewMode, bool canDrop)
        {
            this.viewMode = viewMode;
            this.canDropTarget = canDrop;
        }

        private readonly string viewMode;
        public string ViewMode
        {
            get { return this.viewMode; }
        }

        private ViewModelBase viewModel;
        public ViewModelBase ViewModel
        {
            // Looked up in Locator by view mode on first access and cached afterwards.
            get { return this.viewModel ?? (this.viewModel = Locator.Instance.ViewModels[viewMode]); }
        }

        private bool canDropTarget;

        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (!this.canDropTarget)
            {
                return 0;
            }

            if (LicenseHelper.IsTrialExpired())
            {
                return 0;
            }

            ILocatedDropTarget locatedTarget = ViewModel as ILocatedDropTarget;

            if (locatedTarget != null)
            {
                // IsFromSidebar is set only for the duration of the check and reset before
                // returning. Any positive answer becomes 1.
                locatedTarget.IsFromSidebar = true;
                int result = locatedTarget.CanDrop(e, insertionIndex) > 0 ? 1 : 0;
                locatedTarget.IsFromSidebar = false;
                return result;
            }

            // A view model that is not a located drop target falls back to plain IDropTarget, and
            // one that is neither refuses the drop.
            IDropTarget target = ViewModel as IDropTarget;
            if (target != null && target.CanDrop(e, insertionIndex) > 0)
            {
                return 1;
            }

            return 0;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            IDropTarget target = this.ViewModel as IDropTarget;
            if (target != null)
            {
                target.Drop(e, insertionIndex, targetItem);
            }
        }

        public int GetAcceptedItemsCount(System.Windows.IDataObject data)
        {
            // Reads the cached field rather than ViewModel. It therefore returns -1 until the view
            // model has been resolved, for example by CanDrop, and also when the view model is not
            // checkable.
            var checkableTarget = this.viewModel as ICheckableDropTarget;
            if (checkableTarget == null)
            {
                return -1;
            }

            return checkableTarget.GetAcceptedItemsCount(data);
        }

        /// <summary>
        /// Equal to a matching view-mode string or to any proxy with the same view mode.
        /// </summary>
        public override bool Equals(object obj)
        {
            string viewMode = obj as string;
            if (viewMode != null)
            {
                return this.ViewMode.Equals(viewMode);
            }

            ViewModelProxy proxy = obj as ViewModelProxy;
            if (proxy != null)
            {
                return this.ViewMode.Equals(proxy.ViewMode);
            }

            // A view model can match only after this proxy has resolved its own; otherwise the
            // comparison falls through to the view mode.
            ViewModelBase viewModel = obj as ViewModelBase;
            if (viewModel != null && this.viewModel != null)
            {
                return this.viewModel.Equals(viewModel);
            }

            return this.ViewMode.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The hash follows the view mode, so proxies with the same view mode hash alike.
            return this.viewMode != null ? this.viewMode.GetHashCode() : 0;
        }
    }
}
