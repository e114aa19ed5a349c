using System.IO;

namespace Ellemex.Library
{
    /// <summary>
    /// A .NET stream handed to a COM engine as an IStream (the name the hub's callers use for
    /// ComStreamAdapter), e.g. a CD cover image for the CD information engine.
    /// </summary>
    public sealed class StreamAdapter : ComStreamAdapter
    {
        public StreamAdapter(Stream stream)
            : base(stream)
        {
        }
    }
}
