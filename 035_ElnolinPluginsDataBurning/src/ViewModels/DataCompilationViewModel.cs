using System.Collections.Generic;
using System.Linq;
using Elnolin.Sdk.Burning.BurnApi.Model;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.DataBurning.ViewModels
{
    /// <summary>
    /// The data disc being put together: the compilation (folder tree, size) that the view shows and
    /// the recorders burn.
    /// </summary>
    public class DataCompilationViewModel : ViewModelBase
    {
        public DataCompilationViewModel(DataCompilation dataCompilation)
        {
            this.DataCompilation = dataCompilation;
        }

        public DataCompilation DataCompilation { get; private set; }

        /// <summary>
        /// True while the root holds nothing (files still being read do not count yet).
        /// </summary>
        public bool IsEmpty()
        {
            return !this.DataCompilation.RootNode.SubNodes.Any();
        }

        /// <summary>
        /// Adds files and folders (full paths) to the top level of the disc.
        /// </summary>
        public void AddFiles(IEnumerable<string> filePaths)
        {
            this.DataCompilation.AddFiles(filePaths);
        }
    }
}
