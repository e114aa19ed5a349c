// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A region with one active view at a time (as a content control shows one): activating a
    /// view deactivates the others. Views may be added under a name.
    /// </summary>
    public class Region : IRegion
    {
        private readonly List<KeyValuePair<string, object>> views = new List<KeyValuePair<string, object>>();
        private readonly List<object> activeViews = new List<object>();
        private readonly RegionNavigationService navigationService;

        public Region()
        {
            navigationService = new RegionNavigationService(this);
        }

        public Region(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>Raised after the active view changes.</summary>
        public event EventHandler ActiveViewChanged;

        public string Name { get; set; }

        /// <summary>
        /// Each read gives a copy that does not follow later changes and raises no change events.
        /// Prism's Views is a live, observable collection.
        /// </summary>
        public IEnumerable<object> Views
        {
            get { return views.Select(v => v.Value).ToArray(); }
        }

        public IEnumerable<object> ActiveViews
        {
            get { return activeViews.ToArray(); }
        }

        public object Context { get; set; }

        public IRegionManager RegionManager { get; set; }

        public IRegionNavigationService NavigationService
        {
            get { return navigationService; }
        }

        public IRegionManager Add(object view)
        {
            return Add(view, null);
        }

        public IRegionManager Add(object view, string viewName)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (views.Any(v => ReferenceEquals(v.Value, view)))
                throw new InvalidOperationException("The view is already in the region.");
            if (!string.IsNullOrEmpty(viewName) && GetView(viewName) != null)
                throw new InvalidOperationException(string.Format("A view named '{0}' is already in the region.", viewName));
            views.Add(new KeyValuePair<string, object>(viewName, view));
            return RegionManager;
        }

        public void Remove(object view)
        {
            int index = views.FindIndex(v => ReferenceEquals(v.Value, view));
            if (index < 0)
                throw new ArgumentException("The view is not in the region.", "view");
            views.RemoveAt(index);
            if (activeViews.Remove(view))
                OnActiveViewChanged();
        }

        public void Activate(object view)
        {
            if (!views.Any(v => ReferenceEquals(v.Value, view)))
                throw new ArgumentException("The view is not in the region.", "view");
            if (activeViews.Count == 1 && ReferenceEquals(activeViews[0], view))
                return;
            activeViews.Clear();
            activeViews.Add(view);
            OnActiveViewChanged();
        }

        public void Deactivate(object view)
        {
            if (activeViews.Remove(view))
                OnActiveViewChanged();
        }

        public object GetView(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
                throw new ArgumentException("The view name is empty.", "viewName");
            return views.Where(v => v.Key == viewName).Select(v => v.Value).FirstOrDefault();
        }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            navigationService.RequestNavigate(target, navigationCallback);
        }

        internal string GetViewName(object view)
        {
            return views.Where(v => ReferenceEquals(v.Value, view)).Select(v => v.Key).FirstOrDefault();
        }

        private void OnActiveViewChanged()
        {
            EventHandler handler = ActiveViewChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
