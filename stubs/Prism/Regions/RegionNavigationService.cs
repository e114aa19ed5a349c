// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Navigates a region to a view named by a URI ("HomeView?x=1"): it reuses a view of the
    /// region that has that name or type name and accepts the request, or else gets one from the
    /// service locator under that name and adds it; it tells the old active view that it is left,
    /// activates the new one, tells it that it was navigated to, and records the journal.
    /// </summary>
    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly Region region;
        private readonly RegionNavigationJournal journal = new RegionNavigationJournal();

        public RegionNavigationService(Region region)
        {
            this.region = region;
            journal.NavigationTarget = this;
        }

        public IRegion Region
        {
            get { return region; }
        }

        public IRegionNavigationJournal Journal
        {
            get { return journal; }
        }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            if (navigationCallback == null)
                throw new ArgumentNullException("navigationCallback");
            var context = new NavigationContext(this, target);
            try
            {
                if (target == null)
                    throw new ArgumentNullException("target");
                object view = LoadContent(context);
                foreach (object active in region.ActiveViews.ToArray())
                {
                    if (!ReferenceEquals(active, view))
                        Notify(active, aware => aware.OnNavigatedFrom(context));
                }
                region.Activate(view);
                journal.RecordNavigation(new RegionNavigationJournalEntry(target));
                Notify(view, aware => aware.OnNavigatedTo(context));
                navigationCallback(new NavigationResult(context, true));
            }
            catch (Exception ex)
            {
                navigationCallback(new NavigationResult(context, ex));
            }
        }

        private object LoadContent(NavigationContext context)
        {
            string name = NavigationContext.GetTargetName(context.Uri);
            foreach (object candidate in region.Views)
            {
                Type type = candidate.GetType();
                if (region.GetViewName(candidate) != name && type.Name != name && type.FullName != name)
                    continue;
                bool accepts = true;
                Notify(candidate, aware => accepts &= aware.IsNavigationTarget(context));
                if (accepts)
                    return candidate;
            }
            object view = ServiceLocator.Current.GetInstance<object>(name);
            if (view == null)
                throw new InvalidOperationException(string.Format("No view named '{0}' could be found for region '{1}'.", name, region.Name));
            region.Add(view, region.GetView(name) == null ? name : null);
            return view;
        }

        /// <summary>Calls the view, and its DataContext when it is a WPF element, where they are INavigationAware.</summary>
        private static void Notify(object view, Action<INavigationAware> action)
        {
            var aware = view as INavigationAware;
            if (aware != null)
                action(aware);
            var dataContextAware = GetDataContext(view) as INavigationAware;
            if (dataContextAware != null && !ReferenceEquals(dataContextAware, aware))
                action(dataContextAware);
        }

        private static object GetDataContext(object view)
        {
            // Read by reflection so that navigation of plain objects loads no WPF assembly.
            for (Type type = view.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == "System.Windows.FrameworkElement")
                {
                    PropertyInfo property = type.GetProperty("DataContext");
                    return property == null ? null : property.GetValue(view, null);
                }
            }
            return null;
        }
    }
}
