using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;
using Ellemex.License;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// Base of the framework's WPF applications. At start-up it initializes the licence policy,
    /// runs the start-up chain of the loaded framework libraries (<see cref="IEllemexWpfInitializer"/>),
    /// sets the UI culture the policy chooses and reports the first shown and last closed window
    /// to the policy. A start that the licence refuses ends in <see cref="OnStartupFailed"/> and shuts
    /// down, or at once when the licence demands it (<see cref="ImmediateExitException"/>).
    /// </summary>
    public class EllemexApplication : EllemexApplicationEssential, ILicensedApplication
    {
        private readonly IApplicationPolicy applicationPolicy;
        private readonly List<IEllemexWpfInitializer> initializers = new List<IEllemexWpfInitializer>();
        private bool policyInitialized;
        private Window firstWindow;

        public EllemexApplication(IApplicationPolicy policy)
        {
            applicationPolicy = policy;
            EnableSystemPrefsEvents = true;
        }

        public static new EllemexApplication Current
        {
            get { return Application.Current as EllemexApplication; }
        }

        public IApplicationPolicy ApplicationPolicy
        {
            get { return applicationPolicy; }
        }

        /// <summary>
        /// Whether the UI library follows high contrast and system colour changes.
        /// </summary>
        public bool EnableSystemPrefsEvents { get; set; }

        public event EventHandler<UICultureChangedEventArgs> UICultureChanged = delegate { };

        public event EventHandler<FirstWindowShowEventArgs> FirstWindowShow = delegate { };

        public event EventHandler<LastWindowCloseEventArgs> LastWindowClose = delegate { };

        /// <summary>
        /// The application id the policy was made for.
        /// </summary>
        public EllemexApplicationId AppId
        {
            get { return applicationPolicy.AppId; }
        }

        void ILicensedApplication.SetResource(object key, object value)
        {
            Resources[key] = value;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                applicationPolicy.Attach(this);
                policyInitialized = applicationPolicy.Initialize();
                SetUICulture(applicationPolicy.GetStartupCulture());
                CreateInitializers();
                foreach (var initializer in initializers)
                {
                    initializer.MergeGlobalDictionaries();
                }
                // Raises Startup, where the policy asks the licence whether the start may go on.
                base.OnStartup(e);
                foreach (var initializer in initializers)
                {
                    initializer.Startup();
                }
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(WatchMainWindow));
            }
            catch (ImmediateExitException ex)
            {
                // The licence refused the start: the process ends here, before the application's own start goes on
                // (Shutdown would take effect only once it had run), and leaves no licence behind.
                Logger.Error("Application must exit", ex);
                applicationPolicy.Uninitialize();
                Environment.Exit(0);
            }
            catch (FrameworkException ex)
            {
                OnStartupFailed(ex);
                Shutdown();
            }
        }

        /// <summary>
        /// Called when the start-up fails, e.g. when the licence refuses the start; the application
        /// shuts down once it returns, so a subclass may still show a dialog here.
        /// </summary>
        protected virtual void OnStartupFailed(FrameworkException ex)
        {
            Logger.Error("Application start-up failed", ex);
        }

        protected virtual void OnFirstWindowShow(FirstWindowShowEventArgs e)
        {
            FirstWindowShow(this, e);
        }

        protected virtual void OnLastWindowClose(LastWindowCloseEventArgs e)
        {
            LastWindowClose(this, e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            foreach (var initializer in initializers.AsEnumerable().Reverse())
            {
                initializer.Exit();
            }
            base.OnExit(e);
            if (policyInitialized)
            {
                policyInitialized = false;
                applicationPolicy.Uninitialize();
            }
        }

        private void SetUICulture(CultureInfo culture)
        {
            if (culture == null)
            {
                return;
            }
            Thread.CurrentThread.CurrentUICulture = culture;
            UICultureChanged(this, new UICultureChangedEventArgs(culture));
        }

        /// <summary>
        /// Collects the start-up steps of the loaded assemblies and of those the application
        /// references, each after its parents and once.
        /// </summary>
        private void CreateInitializers()
        {
            foreach (var name in GetType().Assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(name);
                }
                catch (Exception)
                {
                }
            }
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(GetLoadableTypes)
                .Where(type => typeof(IEllemexWpfInitializer).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in types)
            {
                Add((IEllemexWpfInitializer)Activator.CreateInstance(type));
            }
        }

        private void Add(IEllemexWpfInitializer initializer)
        {
            if (initializers.Any(existing => existing.GetType() == initializer.GetType()))
            {
                return;
            }
            foreach (var parent in initializer.Parents)
            {
                Add(parent.Value);
            }
            initializers.Add(initializer);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (Exception)
            {
                return Enumerable.Empty<Type>();
            }
        }

        private void WatchMainWindow()
        {
            var window = MainWindow;
            if (window == null || firstWindow != null)
            {
                return;
            }
            firstWindow = window;
            window.ContentRendered += MainWindow_ContentRendered;
            window.Closed += MainWindow_Closed;
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.ContentRendered -= MainWindow_ContentRendered;
            try
            {
                OnFirstWindowShow(new FirstWindowShowEventArgs { FirstWindow = window });
            }
            catch (ImmediateExitException ex)
            {
                Logger.Error("Application must exit", ex);
                Shutdown();
            }
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.Closed -= MainWindow_Closed;
            OnLastWindowClose(new LastWindowCloseEventArgs { LastWindow = window });
        }
    }
}
