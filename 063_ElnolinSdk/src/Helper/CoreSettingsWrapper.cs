using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.ComponentModel;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library;
using Ellemex.Framework.SmmBasics;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Wrapper for the core settings
    /// </summary>
    public class CoreSettingsWrapper
    {

        /// <summary>
        /// Flag indicating whether offline items should be hidden in the UI.
        /// </summary>
        private bool hideOfflineFiles;

        /// <summary>
        /// Callback run whenever HideOfflineFiles changes. It is stored before the assert, so a
        /// null value is kept and checked again in the handler.
        /// </summary>
        private Action updateQuery;
        /// <summary>
        /// Lazily resolved core settings.
        /// </summary>
        private readonly Lazy<ICoreSettings> lazyCoreSettings =
            CompositionHelper.Default.Container.GetExport<ICoreSettings>();

        /// <summary>
        /// Initializes a new instance of the CoreSettingsWraper class.
        /// </summary>
        public CoreSettingsWrapper(Action updateQuery)
        {
            this.updateQuery = updateQuery;
            Trace.Assert(updateQuery != null, "Query update missing.");
            // Cache the current value before subscribing, so the handler can tell a real change
            // from a repeated notification.
            hideOfflineFiles = lazyCoreSettings.Value.HideOfflineFiles;
            // Subscribing after caching means the first notification is compared against the value
            // read at construction.
            lazyCoreSettings.Value.PropertyChanged += new PropertyChangedEventHandler(CoreSettingsValue_PropertyChanged);
        }

        /// <summary>
        /// Eventhandler to catch settings changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void CoreSettingsValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this property triggers a refresh. Changes to other settings are ignored.
            if (e.PropertyName == "HideOfflineFiles")
            {
                // Refresh only on an actual change, so duplicate notifications carrying the same
                // value do not rerun the query.
                if (hideOfflineFiles != lazyCoreSettings.Value.HideOfflineFiles)
                {
                    // Reset flag.
                    hideOfflineFiles = lazyCoreSettings.Value.HideOfflineFiles;
                    // Trace.Assert reports but does not throw, so a null callback can still reach
                    // this point.
                    if (updateQuery != null)
                    {
                        updateQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the flag indicating whether offline items should be hidden in the UI. This property is meant to be bound from the UI.
        /// </summary>
        public bool HideOfflineFiles { get => hideOfflineFiles; }
    }
}
