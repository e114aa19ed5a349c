using System;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Makes the MEF catalogue of an assembly for the hub's container (the hub's own assemblies and
    /// the plug-ins that EntryPointBase loads).
    /// </summary>
    public static class CatalogHelper
    {
        public static ComposablePartCatalog GetAssemblyCatalog(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            return new AssemblyCatalog(assembly);
        }
    }
}
