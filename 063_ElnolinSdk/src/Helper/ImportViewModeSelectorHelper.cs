using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The exported view mode selectors (<c>[ExportViewModeSelector]</c>) of the container. Plug-ins
    /// that join later are added by recomposition, which raises ExportedViewModeSelectorChanged.
    /// </summary>
    public class ImportViewModeSelectorHelper : IPartImportsSatisfiedNotification
    {
        public event EventHandler ExportedViewModeSelectorChanged;

        [ImportMany(AllowRecomposition = true)]
        private IList<Lazy<IViewModeSelector, IExportViewModeSelectorMetadata>> ViewModeSelectors = new List<Lazy<IViewModeSelector, IExportViewModeSelectorMetadata>>();

        public ImportViewModeSelectorHelper()
        {
            CompositionHelper.Default.SatisfyImports(this);
        }

        public void OnImportsSatisfied()
        {
            var handler = ExportedViewModeSelectorChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The selectors exported for the outer view mode, by priority, then precedence.
        /// </summary>
        public IEnumerable<IViewModeSelector> GetViewModeSelectors(string outerViewMode)
        {
            return ViewModeSelectors
                .Where(selector => selector.Metadata.OuterViewMode == outerViewMode)
                .OrderBy(selector => selector.Metadata.Priority)
                .ThenBy(selector => selector.Metadata.Precedence)
                .Select(selector => selector.Value);
        }
    }
}
