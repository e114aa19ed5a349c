using System.Collections.Generic;
using System.ComponentModel;

namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// The content to be written: the files and their total size.
    /// </summary>
    public interface ICompilation : INotifyPropertyChanged
    {
        IEnumerable<string> Files { get; }

        long Size { get; }
    }
}
