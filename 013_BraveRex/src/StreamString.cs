/*
 * Frames strings for a pipe as a two-byte big-endian byte count followed by UTF-16 little-endian
 * text. Both methods catch every exception, log it through MHStackTrace and return an empty string
 * or 0 instead.
 */
using System;
using System.IO;
using System.Text;

namespace BraveRex
{
    /// <summary>
    /// Length-prefixed UTF-16 messages over a pipe: two bytes of length (high byte first), then
    /// the text.
    /// </summary>
    public class StreamString
    {
        private readonly Stream ioStream;
        private readonly UnicodeEncoding streamEncoding = new UnicodeEncoding();

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        public string ReadString()
        {
            try
            {
                // If the stream ends at the prefix, ReadByte returns -1, which gives a negative
                // length and an empty result.
                int len = ioStream.ReadByte() * 256;
                len += ioStream.ReadByte();
                if (len <= 0)
                {
                    return "";
                }
                var inBuffer = new byte[len];
                int read = 0;
                while (read < len)
                {
                    // Loops because a pipe read may return fewer bytes than asked for; if the
                    // stream ends early, whatever arrived is decoded.
                    int n = ioStream.Read(inBuffer, read, len - read);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }
                return streamEncoding.GetString(inBuffer, 0, read);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return "";
            }
        }

        public int WriteString(string outString)
        {
            try
            {
                byte[] outBuffer = streamEncoding.GetBytes(outString);
                // The prefix can hold at most 65535 bytes, so longer text is cut to that many.
                int len = Math.Min(outBuffer.Length, UInt16.MaxValue);
                ioStream.WriteByte((byte)(len / 256));
                ioStream.WriteByte((byte)(len & 255));
                ioStream.Write(outBuffer, 0, len);
                ioStream.Flush();
                // For 300 bytes the prefix is 1 and 44 (1*256+44), and 302 is returned.
                return len + 2;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return 0;
            }
        }
    }
}
