using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace Elnolin.Sdk.Indexers
{
    /// <summary>
    /// Resolves a composed element (view, taskbar, context menu, view model) by its view mode:
    /// <c>indexer["MainViewMode.X"]</c>. Null when no part exports one for the view mode.
    /// </summary>
    public abstract class IndexerBase<T> where T : class
    {
        private const string ViewModeMetadataKey = "ViewMode";

        public T this[string viewMode] => GetInstance(viewMode);

        protected abstract T GetInstance(string viewMode);

        /// <summary>
        /// Creates a new instance of the part that exports <typeparamref name="T"/> under the
        /// contract name and carries the view mode in its metadata.
        /// </summary>
        protected T GetNonSharedInstance(string viewMode, string contractName)
        {
            return GetExports(viewMode, contractName, CreationPolicy.NonShared).Select(e => e.Value as T).FirstOrDefault();
        }

        /// <summary>
        /// All the (shared) instances that export <typeparamref name="T"/> under the contract name
        /// for the view mode.
        /// </summary>
        protected IEnumerable<T> GetAllRelatedInstance(string viewMode, string contractName)
        {
            return GetExports(viewMode, contractName, CreationPolicy.Any).Select(e => e.Value as T).Where(value => value != null).ToList();
        }

        private static IEnumerable<Export> GetExports(string viewMode, string contractName, CreationPolicy creationPolicy)
        {
            var container = CompositionHelper.Default.Container;
            if (container == null || viewMode == null)
            {
                return Enumerable.Empty<Export>();
            }

            var import = new ContractBasedImportDefinition(
                contractName,
                AttributedModelServices.GetTypeIdentity(typeof(T)),
                null,
                ImportCardinality.ZeroOrMore,
                false,
                false,
                creationPolicy);

            return container.GetExports(import).Where(e =>
            {
                object value;
                return e.Metadata.TryGetValue(ViewModeMetadataKey, out value) && MatchesViewMode(value, viewMode);
            });
        }

        // AllowMultiple export attributes hand their metadata on as arrays.
        private static bool MatchesViewMode(object value, string viewMode)
        {
            var many = value as string[];
            return many != null ? many.Contains(viewMode) : Equals(value as string, viewMode);
        }
    }
}
