/*
 * A Prism module exported through MEF and initialized as soon as it is available. On
 * initialization it registers `HomeView` with the region named "MainRegion".
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace BackItUp.Modules.Home
{
    [ModuleExport(typeof(HomeModule), InitializationMode = InitializationMode.WhenAvailable)]
    public class HomeModule : IModule
    {
        #region imports
        [Import]
        public IRegionManager regionManager;
        #endregion

        #region initialize
        public void Initialize()
        {
            // Registering by type lets the region create `HomeView` through the container when the
            // region is shown.
            regionManager.RegisterViewWithRegion("MainRegion", typeof(HomeView));
        }
        #endregion
    }

    public class HomeRegionNames
    {
        /// <summary>
        /// A region name kept as a constant so XAML and code refer to the same string.
        /// </summary>
        public const string HomeActionRegion = "HomeActionRegion";
    }
}
