// Stand-in for the file dialog COM library (EllemexFileDialogCFLib): the files picked in the dialog.
using System.Collections.Generic;

namespace EllemexFileDialogCFLib
{
    public class FileSelection
    {
        private readonly List<string> paths = new List<string>();

        internal FileSelection(IEnumerable<string> paths)
        {
            this.paths.AddRange(paths);
        }

        public int Count
        {
            get { return paths.Count; }
        }

        /// <summary>The full paths, by position (0 to Count - 1).</summary>
        public IList<string> FilesystemPath
        {
            get { return paths.AsReadOnly(); }
        }
    }
}
