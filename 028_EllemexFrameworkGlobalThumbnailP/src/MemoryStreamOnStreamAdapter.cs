/*
 * A MemoryStream that carries its own COM IStream view. The constructor wraps the stream in a
 * StreamAdapter that closes it, and the hiding Dispose releases both, so Dispose must be called
 * through this type.
 */
using System;
using System.IO;
using Ellemex.Framework.SmmBasics.Extensions;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    internal class MemoryStreamOnStreamAdapter : MemoryStream
    {
        public MemoryStreamOnStreamAdapter()
        {
            StreamAdapter = new StreamAdapter(this, true);
        }

        public StreamAdapter StreamAdapter { get; private set; }

        public new void Dispose()
        {
            base.Dispose();

            if (StreamAdapter != null)
            {
                StreamAdapter.Dispose();
                StreamAdapter = null;
            }

            GC.SuppressFinalize(this);
        }

        ~MemoryStreamOnStreamAdapter()
        {
            this.NotDisposedError();
        }
    }
}
