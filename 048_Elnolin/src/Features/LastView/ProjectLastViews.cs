/*
 * Exposes the project browsing last view as a named MEF export. A static property requests a new
 * SimpleLastView from the global composition container on first read, sets its name and view mode,
 * and returns that cached instance on every later read.
 */
#region Using Directives

using global::System.ComponentModel.Composition;

#endregion

namespace Elnolin.Features.LastView
{
    /// <summary>
    /// Provides <see cref="global::Elnolin.Sdk.Features.LastView.ILastView"/>s to access project content in the main application.
    /// </summary>
    internal static class ProjectLastViews
    {
        #region All

        public const string AllContractName = "Projects.All";

        private static SimpleLastView allLastView;

        [Export(AllContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        internal static global::Elnolin.Sdk.Features.LastView.ILastView All
        {
            get
            {
                if(allLastView == null)
                {
                    allLastView = global::Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<SimpleLastView>();
                    allLastView.Name = AllContractName;
                    allLastView.ViewMode = "MainViewMode.ProjectBrowsing";
                }
                return allLastView;
            }
        }

        #endregion
    }
}
