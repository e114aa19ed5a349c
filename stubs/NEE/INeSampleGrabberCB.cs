// Stand-in for NEE.INeSampleGrabberCB of the maker's editing engine (COM interop): the program's callback that receives rendered frames.
using System;

namespace NEE
{
    public interface INeSampleGrabberCB
    {
        void SampleCB(long sampleTime, IMediaSample pSample);

        void BufferCB(long sampleTime, IntPtr pBuffer, int lBufferLen);
    }
}
