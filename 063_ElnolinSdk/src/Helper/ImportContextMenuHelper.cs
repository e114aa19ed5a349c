/*
 * Collects context menu item factories through MEF and picks the ones for a view mode. The
 * constructor composes the object through CompositionHelper.Default, which fills the optional main
 * view model and the recomposable list of lazy factories with their metadata. Each time imports
 * are satisfied, ContextMenuItemsChanged tells listeners to call GetContextMenuItemFactory again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Controls;

namespace Elnolin.Sdk.Helper
{
    public class ImportContextMenuHelper : IPartImportsSatisfiedNotification
    {
        #region Members

        #region ContextMenuItemsChanged

        public event EventHandler ContextMenuItemsChanged;

        #endregion

        [Import(AllowDefault = true)]
        IMainViewModel mainViewModel;

        [ImportMany(AllowRecomposition = true)]
        IEnumerable<Lazy<IContextMenuItemFactory, IMultipleExportContextMenuMetadata>> menuItemFactories = new List<Lazy<IContextMenuItemFactory, IMultipleExportContextMenuMetadata>>();

        #endregion

        #region Constructor

        public ImportContextMenuHelper()
        {
            // A handler can only be attached after the constructor returns, so listeners see the
            // event only on later recomposition.
            CompositionHelper.Default.SatisfyImports(this);
        }

        #endregion

        #region Methods

        #region OnImportsSatisfied

        public void OnImportsSatisfied()
        {
            if (this.ContextMenuItemsChanged != null)
            {
                this.ContextMenuItemsChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        public IEnumerable<IContextMenuItemFactory> GetContextMenuItemFactory(string viewMode)
        {
            // ViewMode, Priority and Precedence are read as parallel arrays, one export entry per
            // index. For each priority, the matching entry with the lowest precedence wins. For
            // example, two entries at priority 1 with precedence 2 and 0 keep the second. Only the
            // winners' Value is created, and ToList returns a fixed snapshot.
            return this.menuItemFactories
                .SelectMany(lazy => Enumerable.Range(0, lazy.Metadata.ViewMode.Count()).Select(index => new
                {
                    ViewMode = lazy.Metadata.ViewMode[index],
                    Priority = lazy.Metadata.Priority[index],
                    Precedence = lazy.Metadata.Precedence[index],
                    Lazy = lazy
                }))
                .Where(flatten => flatten.ViewMode == viewMode)
                .GroupBy(flatten => flatten.Priority)
                .Select(group => group
                    .OrderBy(flatten => flatten.Precedence)
                    .First())
                .OrderBy(flatten => flatten.Priority)
                .Select(flatten => flatten.Lazy.Value)
                .ToList();
        }

        #endregion

        #region Properties

        public IMainViewModel MainViewModel
        {
            get { return this.mainViewModel; }
        }

        #endregion
    }
}
