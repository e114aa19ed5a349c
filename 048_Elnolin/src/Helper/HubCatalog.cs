using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;

namespace Elnolin.Helper
{
    /// <summary>
    /// The catalog of the hub's container (App): MediaHub.Core, MediaHub.Sdk and Elnolin.DataModel, with the plug-in
    /// entry assemblies (*.Plugin.dll) found in the program's folder.
    /// </summary>
    public static class HubCatalog
    {
        private const string PluginSearchPattern = "*.Plugin.dll";

        public static AggregateCatalog Create(string folder)
        {
            var catalog = new AggregateCatalog(new[] { typeof(HubCatalog).Assembly, typeof(CompositionHelper).Assembly, typeof(Elnolin.DataModel.PublishDataModel).Assembly }
                .Distinct()
                .Select(CatalogHelper.GetAssemblyCatalog));
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                catalog.Catalogs.Add(new DirectoryCatalog(folder, PluginSearchPattern));
            }

            return catalog;
        }
    }
}
