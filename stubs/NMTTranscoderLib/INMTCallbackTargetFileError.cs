// Stand-in for the NMT transcoder COM library: callback when the target file can't be written.
using System;

namespace NMTTranscoderLib
{
    public interface INMTCallbackTargetFileError
    {
    }
}
