using System;
using Microsoft.Practices.Prism.Regions;

namespace BackItUp.Infrastructure.Navigation
{
    /// <summary>
    /// Prism's RequestNavigate here takes no parameter object. These overloads stash the parameters
    /// in the region's Context before navigating, and GetNavigationParameters reads them back in
    /// the target view.
    /// </summary>
    public static class NavigationExtensions
    {

        /// <summary>
        /// Initiates navigation to the specified target.
        /// </summary>
        /// <param name="regionManager">The region manager to navigate.</param>
        /// <param name="regionName">The name of the region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        /// <param name="navigationCallback">A callback to execute when the navigation request is completed.</param>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            // A null manager or an unknown region reports failure through the callback rather than
            // throwing. The callback itself must not be null.
            if (regionManager == null)
            {
                navigationCallback(new NavigationResult(new NavigationContext(null, target), false));
                return;
            }
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                RequestNavigate(regionManager.Regions[regionName], target, navigationCallback, navigationParameters);
            }
            else
            {
                navigationCallback(new NavigationResult(new NavigationContext(null, target), false));
            }
        }

        /// <summary>
        /// Initiates navigation to the specified target Uri.
        /// </summary>
        /// <param name="regionManager">The region manager to navigate.</param>
        /// <param name="regionName">The name of the region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, string target, NavigationParameters navigationParameters)
        {
            // Plain view names such as "BackupView" become relative URIs. A null string throws.
            RequestNavigate(regionManager, regionName, new Uri(target, UriKind.RelativeOrAbsolute), nr => { }, navigationParameters);
        }

        /// <summary>
        /// Initiates navigation to the specified target Uri.
        /// </summary>
        /// <param name="regionManager">The region manager to navigate.</param>
        /// <param name="regionName">The name of the region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        /// <param name="navigationCallback">A callback to execute when the navigation request is completed.</param>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            RequestNavigate(regionManager, regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);
        }

        /// <summary>
        /// Initiates navigation to the specified target.
        /// </summary>
        /// <param name="regionManager">The region manager to navigate.</param>
        /// <param name="regionName">The name of the region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, Uri target, NavigationParameters navigationParameters)
        {
            RequestNavigate(regionManager, regionName, target, nr => { }, navigationParameters);
        }

        /// <summary>
        /// Initiates navigation to the specified target.
        /// </summary>
        /// <param name="region">The region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        /// <param name="navigationCallback">A callback to execute when the navigation request is completed.</param>
        public static void RequestNavigate(this IRegion region, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            // A null region does nothing, and the callback is never invoked.
            if (region != null)
            {
                // Set before navigating so the target can read it during navigation. The Context
                // belongs to the region, so a later navigation on the same region replaces it.
                region.Context = navigationParameters;
                region.RequestNavigate(target, navigationCallback);
            }
        }

        /// <summary>
        /// Initiates navigation to the specified target.
        /// </summary>
        /// <param name="region">The region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        public static void RequestNavigate(this IRegion region, string target, NavigationParameters navigationParameters)
        {
            RequestNavigate(region, new Uri(target, UriKind.RelativeOrAbsolute), nr => { }, navigationParameters);
        }

        /// <summary>
        /// Initiates navigation to the specified target.
        /// </summary>
        /// <param name="region">The region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        /// <param name="navigationCallback">A callback to execute when the navigation request is completed.</param>
        public static void RequestNavigate(this IRegion region, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            RequestNavigate(region, new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);
        }

        /// <summary>
        /// Initiates navigation to the specified target.
        /// </summary>
        /// <param name="region">The region to call Navigate on.</param>
        /// <param name="target">The target in which to navigate.</param>
        public static void RequestNavigate(this IRegion region, Uri target, NavigationParameters navigationParameters)
        {
            RequestNavigate(region, target, nr => { }, navigationParameters);
        }

        /// <summary>
        /// Never returns null. A missing context, service or region, or a Context of another type,
        /// yields empty parameters.
        /// </summary>
        public static NavigationParameters GetNavigationParameters(this NavigationContext context)
        {
            if (context == null)
            {
                return new NavigationParameters();
            }

            if (context.NavigationService == null || 
                context.NavigationService.Region == null)
            {
                return new NavigationParameters();
            }

            if (context.NavigationService.Region.Context is NavigationParameters)
            {
                return context.NavigationService.Region.Context as NavigationParameters;
                
            }
            else
            {
                return new NavigationParameters();

            }

        }
    }
}
