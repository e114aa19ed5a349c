// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Views registered with a region name are created (through the service locator) and added
    /// when the region is there, at once or when it is added later. Navigating a region that is
    /// not there reports failure to the callback.
    /// </summary>
    [Export(typeof(IRegionManager))]
    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection regions;
        private readonly Dictionary<string, List<Func<object>>> registeredViews = new Dictionary<string, List<Func<object>>>();

        public RegionManager()
        {
            regions = new RegionCollection(this);
        }

        public IRegionCollection Regions
        {
            get { return regions; }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (viewType == null)
                throw new ArgumentNullException("viewType");
            return RegisterViewWithRegion(regionName, () => ServiceLocator.Current.GetInstance(viewType));
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (getContentDelegate == null)
                throw new ArgumentNullException("getContentDelegate");
            List<Func<object>> list;
            if (!registeredViews.TryGetValue(regionName, out list))
                registeredViews[regionName] = list = new List<Func<object>>();
            list.Add(getContentDelegate);
            if (regions.ContainsRegionWithName(regionName))
                AddView(regions[regionName], getContentDelegate);
            return this;
        }

        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            if (navigationCallback == null)
                throw new ArgumentNullException("navigationCallback");
            if (regions.ContainsRegionWithName(regionName))
                regions[regionName].RequestNavigate(source, navigationCallback);
            else
                navigationCallback(new NavigationResult(new NavigationContext(null, source), false));
        }

        public void RequestNavigate(string regionName, Uri source)
        {
            RequestNavigate(regionName, source, nr => { });
        }

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback);
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, source, nr => { });
        }

        internal void OnRegionAdded(IRegion region)
        {
            region.RegionManager = this;
            List<Func<object>> list;
            if (registeredViews.TryGetValue(region.Name, out list))
            {
                foreach (Func<object> getContent in list)
                    AddView(region, getContent);
            }
        }

        private static void AddView(IRegion region, Func<object> getContent)
        {
            object view = getContent();
            if (view != null && !region.Views.Contains(view))
                region.Add(view);
        }

        private class RegionCollection : IRegionCollection
        {
            private readonly RegionManager owner;
            private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

            public RegionCollection(RegionManager owner)
            {
                this.owner = owner;
            }

            public IRegion this[string regionName]
            {
                get
                {
                    IRegion region;
                    if (!regions.TryGetValue(regionName, out region))
                        throw new KeyNotFoundException(string.Format("The region manager does not contain the {0} region.", regionName));
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (region == null)
                    throw new ArgumentNullException("region");
                if (string.IsNullOrEmpty(region.Name))
                    throw new InvalidOperationException("The region has no name.");
                if (regions.ContainsKey(region.Name))
                    throw new ArgumentException(string.Format("A region named {0} is already registered.", region.Name));
                regions.Add(region.Name, region);
                owner.OnRegionAdded(region);
            }

            public bool Remove(string regionName)
            {
                IRegion region;
                if (!regions.TryGetValue(regionName, out region))
                    return false;
                regions.Remove(regionName);
                region.RegionManager = null;
                return true;
            }

            public bool ContainsRegionWithName(string regionName)
            {
                return regionName != null && regions.ContainsKey(regionName);
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                return regions.Values.ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
