/*
 * Registers the app store as an ILastView under the "AppStore" contract, so the host can restore
 * it as the last view. It requires the "AppStore.Plugin" plugin and carries no configuration.
 * Restoring it asks the main view model to select the "AppStore.AppStoreViewModel" view.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Features.LastView;

    /// <summary>
    /// The contract string in this attribute and ContractName hold the same text, and Name reports
    /// ContractName, so change both together.
    /// </summary>
    [Export("AppStore", typeof(ILastView))]
    internal class AppStoreLastView : ILastView
    {
        internal const string ContractName = "AppStore";

        private readonly IMainViewModel mainView;

        [ImportingConstructor]
        public AppStoreLastView(IMainViewModel mainView)
        {
            // The main view model is mandatory because TrySelectView delegates to it.
            if (mainView == null)
            {
                throw new ArgumentNullException("mainView");
            }

            this.mainView = mainView;
        }

        public string Name
        {
            get
            {
                return ContractName;
            }
        }

        public IEnumerable<string> NeededPlugins
        {
            get
            {
                return new string[] { "AppStore.Plugin" };
            }
        }

        public IDictionary<string, object> Configuration
        {
            get
            {
                return null;
            }
        }

        public bool TrySelectView(IDictionary<string, object> configuration)
        {
            // The configuration argument is ignored, and the result is whatever the main view
            // model reports for selecting the fixed view name.
            return this.mainView.TrySelectView("AppStore.AppStoreViewModel");
        }
    }
}
