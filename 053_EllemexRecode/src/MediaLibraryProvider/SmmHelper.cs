using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;

namespace Ellemex.Recode.MediaLibraryProvider
{
    /// <summary>
    /// The shared media-management components the program hands its outputs to (the indexed
    /// folders and the path mapper), as composed by <see cref="SmmComponents"/>.
    /// </summary>
    public sealed class SmmHelper
    {
        private static readonly SmmHelper _instance = new SmmHelper();

        private SmmHelper()
        {
        }

        public static SmmHelper GetInstance()
        {
            return _instance;
        }

        public ISharedIndexedFolderSettings SharedIndexedFolderSettings
        {
            get { return SmmComponents.SharedIndexerSettings; }
        }

        public IObjectIdPathMapper PathMapper
        {
            get { return SmmComponents.PathMapper; }
        }
    }
}
