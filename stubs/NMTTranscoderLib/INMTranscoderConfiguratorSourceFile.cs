// Stand-in for the NMT transcoder COM library: the file source configurator of a transcoder, through
// which the files it reads are named.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderConfiguratorSourceFile
    {
        /// <summary>
        /// Adds a file to the sources.
        /// </summary>
        void AddSourceFile(string path);

        /// <summary>
        /// Makes the file or folder the only source.
        /// </summary>
        void SetSourcePath(string path);
    }
}
