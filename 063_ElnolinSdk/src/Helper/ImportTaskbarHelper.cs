/*
 * Collects taskbar items through MEF and turns those for a view mode into UsableTaskbarItem
 * objects. The constructor composes the object, filling the optional main view model and the
 * recomposable item list. ExportedTaskbarChanged is raised whenever imports are satisfied or
 * recomposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Controls;

namespace Elnolin.Sdk.Helper
{
    public class ImportTaskbarHelper : IPartImportsSatisfiedNotification
    {
        #region Members

        #region ExportedTaskbarChanged

        public event EventHandler ExportedTaskbarChanged;

        #endregion

        [Import(AllowDefault = true)]
        IMainViewModel mainViewModel;

        [ImportMany(AllowRecomposition = true)]
        IList<Lazy<ITaskbarItem, MetadataView>> TaskbarItems = new List<Lazy<ITaskbarItem, MetadataView>>();

        #endregion

        #region Constructor

        public ImportTaskbarHelper()
        {
            // A handler can only subscribe after this returns, so the event reaches listeners only
            // on recomposition.
            CompositionHelper.Default.SatisfyImports(this);
        }

        #endregion

        #region Methods

        #region OnImportsSatisfied

        public void OnImportsSatisfied()
        {
            if (this.ExportedTaskbarChanged != null)
            {
                this.ExportedTaskbarChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        public IEnumerable<UsableTaskbarItem> GetUsableTaskbarItems(string viewMode)
        {
            // The query is deferred. Each enumeration rereads TaskbarItems and builds new
            // UsableTaskbarItem copies of Prio1 to Prio3. It creates the lazy export only for
            // items whose ViewModes include the requested mode.
            return this.TaskbarItems
                .Where(l => l.Metadata.ViewModes.Any(vm => vm == viewMode))
                .Select(l => new UsableTaskbarItem() 
                    { 
                        Prio1 = l.Value.Prio1,
                        Prio2 = l.Value.Prio2,
                        Prio3 = l.Value.Prio3
                    });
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
