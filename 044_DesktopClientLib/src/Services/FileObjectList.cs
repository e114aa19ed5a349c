using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// The children of a folder, handed out forward only: MoveNext before each CurrentFileObject.
    /// </summary>
    [ComVisible(true)]
    public class FileObjectList : IFileObjectList
    {
        private readonly List<IFileObject> items = new List<IFileObject>();
        private int position = -1;

        public void Add(IFileObject fileObject)
        {
            items.Add(fileObject);
        }

        /// Null before the first MoveNext and after the last.
        public IFileObject CurrentFileObject
        {
            get { return position >= 0 && position < items.Count ? items[position] : null; }
        }

        public bool MoveNext()
        {
            if (position < items.Count)
                position++;
            return position < items.Count;
        }
    }
}
