/*
 * Frames strings for a stream such as a pipe. Each message is a two-byte big-endian length
 * followed by that many bytes of UTF-16 little-endian text. ReadString and WriteString must agree
 * on this framing. Failures are traced and returned as an empty string or 0.
 */
using CalmeVan.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalmeVan
{
    public class StreamStringArgs : EventArgs
    {
        public string[] Folders { get; set; }
    }

    public class StreamString
    {
        public const string pipeName = "2D4F422B-8FB3-4C9E-8B30-5C19FA9689D3";   // application pipe name.

        // Application name for another instance detection.
        public static readonly List<string> ApplicationNameList = new List<string>() { Strings.IDS_APPLICATION_TITLE };

        private Stream ioStream;
        private System.Text.UnicodeEncoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new System.Text.UnicodeEncoding();
        }

        public string ReadString()
        {
            try
            {
                int len = 0;

                // ReadByte returns -1 at end of stream, which makes len negative (-257 when both
                // bytes are missing) and yields "". Header bytes 0x01 0x02 give a length of 258.
                len = ioStream.ReadByte() * 256;
                len += ioStream.ReadByte();
                
                if (len > 0)
                {
                    var inBuffer = new byte[len];
                    int total = 0;
                    while (total < len)
                    {
                        int n = ioStream.Read(inBuffer, total, len - total);
                        // A stream that ends partway through a message returns "" instead of a
                        // partial string.
                        if (n <= 0)
                        {
                            return "";
                        }
                        total += n;
                    }

                    return streamEncoding.GetString(inBuffer);
                }
                return "";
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
                int len = outBuffer.Length;
                // Lengths above 65535 are cut so the header fits in two bytes, and only that many
                // bytes are sent. The return value still counts the full encoding plus 2: "ab"
                // encodes to 4 bytes, writes the header 00 04, and returns 6.
                if (len > UInt16.MaxValue)
                {
                    len = UInt16.MaxValue;
                }
                ioStream.WriteByte((byte)(len / 256));
                ioStream.WriteByte((byte)(len & 255));
                ioStream.Write(outBuffer, 0, len);
                ioStream.Flush();

                return outBuffer.Length + 2;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return 0;
            }
            
        }
    }
}
