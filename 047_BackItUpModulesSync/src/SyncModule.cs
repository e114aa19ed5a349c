/*
 * Module that is initialized after the module named HomeModule. It registers SyncView with the
 * region named MainRegion so the region can create that view when it is displayed.
 */
namespace BackItUp.Modules.Sync
{
    using System.ComponentModel.Composition;

    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.MefExtensions.Modularity;

    [ModuleExportAttribute(typeof(SyncModule), DependsOnModuleNames = new[] { "HomeModule" }, InitializationMode = InitializationMode.WhenAvailable)]
    public class SyncModule : IModule
    {
        [ImportAttribute]
        public IRegionManager regionManager;

        public void Initialize()
        {
            this.regionManager.RegisterViewWithRegion("MainRegion", typeof(SyncView));
        }
    }
}
