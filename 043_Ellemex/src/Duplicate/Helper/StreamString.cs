/*
 * Implements a length-prefixed string protocol over any Stream, next to a fixed pipe name
 * constant. Each message is a two-byte big-endian byte count followed by that many bytes of
 * little-endian UTF-16 text. ReadString on one end consumes exactly what WriteString produced on
 * the other. Errors are traced and turned into an empty string or a zero byte count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ellemex.DuplicateManager;
using Ellemex.Duplicate.Resources;

namespace Ellemex.Duplicate.Helper
{
    // Defines the data protocol for reading and writing strings on our stream 
    public class StreamString
    {
        public const string pipeName = "4fafc8f3-1701-4edc-be7b-7af0f942b248";

        public static readonly List<string> ApplicationNameList = new List<string>()
        {
            Strings.IDS_ELLEMEX_MEDIAHOME
        };

        private Stream ioStream;
        private UnicodeEncoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        public string ReadString()
        {
            try
            {
                int len = 0;
                // ReadByte returns -1 at end of stream, which makes len negative (-257 when both
                // bytes are missing), so an empty string is returned. For example, prefix bytes
                // 0x01 0x04 give 260 bytes, or 130 characters.
                len = ioStream.ReadByte() * 256;
                len += ioStream.ReadByte();
                if (len > 0)
                {
                    var inBuffer = new byte[len];
                    int offset = 0;
                    // Stream.Read may return fewer bytes than requested, so the read loops. If the
                    // stream ends early, only the bytes received are decoded.
                    while (offset < len)
                    {
                        int read = ioStream.Read(inBuffer, offset, len - offset);
                        if (read <= 0)
                        {
                            break;
                        }
                        offset += read;
                    }
                    return streamEncoding.GetString(inBuffer, 0, offset);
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
                // The two-byte prefix can't exceed 65535, so longer encodings are cut to that many
                // bytes. The return value is still the full encoded length plus the two prefix
                // bytes.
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
    public class StreamStringArgs : EventArgs
    {
        public string[] Folders { get; set; }
    }
}
