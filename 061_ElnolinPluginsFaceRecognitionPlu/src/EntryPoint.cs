namespace Elnolin.Plugins.FaceRecognition.Plugin
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Model;
    using Ellemex.License;

    /// <summary>
    /// The plugin entry point.
    /// </summary>
    [ExportPlugin(15000)]
    public class EntryPoint : EntryPointBase
    {
        /// <summary>
        /// The URI to the string table dictionary.
        /// </summary>
        public const string StringTableUri = "pack://application:,,,/FaceRecognition;Component/Resources/FaceRecognitionPluginStrings.xaml";

        /// <summary>
        /// The URI to the faces styles dictionary.
        /// </summary>
        public const string FacesStylesUri = "pack://application:,,,/FaceRecognition;Component/Resources/Styles.xaml";

        /// <summary>
        /// Occurs when the host application is shutdown.
        /// </summary>
        public static event EventHandler<EventArgs> AppShutdown;

        /// <summary>
        /// Occurs when the host application starts up, whether or not the plugin is licensed.
        /// </summary>
        public static event EventHandler<EventArgs> AppStartup;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPoint"/> class.
        /// </summary>
        public EntryPoint()
            : base(@"FaceRecognition.dll")
        {
        }

        /// <summary>
        /// Called after the <paramref name="pluginAssembly"/> has been loaded.
        /// </summary>
        /// <param name="pluginAssembly">A loaded assembly.</param>
        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
            base.OnPluginAssemblyLoaded(pluginAssembly);

            // Setting Source loads the dictionary at once, so a bad pack URI throws here, before
            // anything is merged into the application resources.
            var plugResources = new ResourceDictionary()
            {
                Source = new Uri(StringTableUri, UriKind.RelativeOrAbsolute)
            };

            var styleResources = new ResourceDictionary()
            {
                Source = new Uri(FacesStylesUri, UriKind.RelativeOrAbsolute)
            };

            // Only the string table is checked, and Trace.Assert still fires in release builds.
            // The style dictionary is merged without any check.
            Trace.Assert(plugResources.Count > 0, "Face recognition plugin string table not loaded.");

            // When keys clash, merged dictionaries added later take precedence, so a style key
            // duplicated in the string table resolves to the style entry.
            Application.Current.Resources.MergedDictionaries.Add(plugResources);
            Application.Current.Resources.MergedDictionaries.Add(styleResources);
        }

        public override void OnStartup(System.Windows.Threading.Dispatcher uiDispatcher)
        {
            if (IsLicensed)
            {
                base.OnStartup(uiDispatcher);
            }

            // Listeners are notified whether or not the licence check passed. Only the base
            // startup is skipped when it fails.
            this.ReportEvent(AppStartup, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the host application is shutdown.
        /// </summary>
        public override void OnShutdown()
        {
            this.ReportEvent(AppShutdown, EventArgs.Empty);
        }

        /// <summary>
        /// Gets a value indicating whether this product is licensed.
        /// </summary>
        private static bool IsLicensed
        {
            get
            {
                // The plugin counts as licensed when either helper call returns true.
                // GLF_DONT_COUNT is passed so the first check does not count against the
                // limitation.
                return
                    LicenseHelper.GetLimitation(LicenseLimitationId.FaceRecognition,
                        GetLimitation_Flag.GLF_DONT_COUNT) ||
                    LicenseHelper.IsTrialPluginExpired(LicenseLimitationId.FaceRecognition,
                        EllemexProductId.NMO_PLUG_FACERECOGNITION);
            }
        }
    }
}
