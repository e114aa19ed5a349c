// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Starts a MEF application: builds the catalog and container, exports the region manager,
    /// event aggregator, logger and service locator, creates the shell, then initializes the
    /// modules that are available, each after the modules it depends on.
    /// </summary>
    public abstract class MefBootstrapper
    {
        public AggregateCatalog AggregateCatalog { get; protected set; }

        public CompositionContainer Container { get; protected set; }

        public ILoggerFacade Logger { get; protected set; }

        public object Shell { get; protected set; }

        public void Run()
        {
            Logger = CreateLogger();
            AggregateCatalog = new AggregateCatalog();
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MefBootstrapper).Assembly));
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);
            var batch = new CompositionBatch();
            batch.AddExportedValue<ILoggerFacade>(Logger);
            batch.AddExportedValue<AggregateCatalog>(AggregateCatalog);
            batch.AddExportedValue<CompositionContainer>(Container);
            Container.Compose(batch);
            var locator = new MefServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => locator);
            Logger.Log("Bootstrapper configured the container.", Category.Debug, Priority.Low);
            // Unlike Prism, nothing here gives the shell the region manager or updates regions
            // after the shell is created.
            Shell = CreateShell();
            if (Shell != null)
                InitializeShell();
            InitializeModules();
            Logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual ILoggerFacade CreateLogger()
        {
            return new TextLogger();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected abstract object CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
            var modules = Container.GetExports<IModule, IModuleExport>()
                .Where(m => m.Metadata.InitializationMode == InitializationMode.WhenAvailable)
                .ToList();
            var initialized = new HashSet<string>();
            var pending = new Dictionary<string, Lazy<IModule, IModuleExport>>();
            foreach (var module in modules)
                pending[module.Metadata.ModuleName] = module;
            foreach (var module in modules)
                Initialize(module, pending, initialized, new HashSet<string>());
        }

        private void Initialize(Lazy<IModule, IModuleExport> module, Dictionary<string, Lazy<IModule, IModuleExport>> all, HashSet<string> initialized, HashSet<string> visiting)
        {
            string name = module.Metadata.ModuleName;
            if (initialized.Contains(name))
                return;
            // A cycle ends in InvalidOperationException here. Prism reports it with its own
            // CyclicDependencyFoundException.
            if (!visiting.Add(name))
                throw new InvalidOperationException("Cyclic module dependency at " + name);
            foreach (string dependency in module.Metadata.DependsOnModuleNames ?? new string[0])
            {
                Lazy<IModule, IModuleExport> required;
                if (!all.TryGetValue(dependency, out required))
                    throw new InvalidOperationException(string.Format("Module {0} depends on {1}, which is not available.", name, dependency));
                Initialize(required, all, initialized, visiting);
            }
            module.Value.Initialize();
            initialized.Add(name);
            Logger.Log("Module initialized: " + name, Category.Debug, Priority.Low);
        }
    }

    /// <summary>
    /// The default logger: writes to the debug trace.
    /// </summary>
    public class TextLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            // Messages go to the trace listeners here. Prism's TextLogger writes to the console by
            // default.
            System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}. Priority: {2}. Timestamp:{3:u}.", category.ToString().ToUpperInvariant(), message, priority, DateTime.Now));
        }
    }
}
