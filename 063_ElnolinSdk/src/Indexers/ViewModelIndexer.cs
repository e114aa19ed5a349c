using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Indexers
{
    /// <summary>
    /// Supplies the view model exported for a view mode (<c>[ExportViewModel("MainViewMode.X")]</c>).
    /// View models are shared: each view mode yields the same instance every time.
    /// </summary>
    public class ViewModelIndexer : IndexerBase<ViewModelBase>
    {
        internal ViewModelIndexer()
        {
        }

        protected override ViewModelBase GetInstance(string viewMode)
        {
            var container = CompositionHelper.Default.Container;
            return container == null || viewMode == null ? null : container.GetExportedValueOrDefault<ViewModelBase>(viewMode);
        }
    }
}
