using System.Linq;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.MediaLibrary;

namespace Elnolin.ViewModels
{
    public partial class TVShowSmartAlbumBrowsingViewModel
    {
        /// <summary>
        /// Removes the mark of every episode of the album shown (as the movie album's command does); does
        /// nothing on a read-only library.
        /// </summary>
        public ICommand ClearAllMarkedCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }

                return new GenericCommand
                {
                    CanExecuteCallback = obj => GetItems().Any(item => item.IsMarked),
                    ExecuteCallback = obj =>
                    {
                        var marked = GetItems().Where(item => item.IsMarked).ToList();
                        if (marked.Count > 0)
                        {
                            BeginSetMarked(marked, false);
                        }
                    }
                };
            }
        }
    }
}
