using System.Collections.Generic;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Collects the sample files (paths) the content reader finds.
    /// </summary>
    internal sealed class SampleFilesCreator : AcmeMetadataSinkBase
    {
        private readonly IList<string> _sampleFileEntries = new List<string>();

        public IList<string> SampleFileEntries
        {
            get { return _sampleFileEntries; }
        }
    }
}
