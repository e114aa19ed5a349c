using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using BackItUp.Infrastructure;
using Microsoft.Practices.Prism.MefExtensions;

namespace BackItUp
{
    /// <summary>
    /// Composes the program: the shell, 012's exports and the modules (BackItUp.Modules.*.dll) in the program's
    /// folder, which Prism starts in dependency order.
    /// </summary>
    public class Bootstrapper : MefBootstrapper
    {
        protected override void ConfigureAggregateCatalog()
        {
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Bootstrapper).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ViewController).Assembly));
            AggregateCatalog.Catalogs.Add(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "BackItUp.Modules.*.dll"));
        }

        protected override object CreateShell()
        {
            return Container.GetExportedValue<Shell>();
        }

        protected override void InitializeShell()
        {
            Application.Current.MainWindow = (Window)Shell;
        }
    }
}
