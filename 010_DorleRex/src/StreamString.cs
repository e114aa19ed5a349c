/*
 * Sends and receives strings over a stream as UTF-16 bytes preceded by a two-byte big-endian byte
 * count. Both methods log failures through MHStackTrace and return an empty string or 0 instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DorleRex
{
    public class StreamString
    {
        public const string pipeName = "F7874591-E80D-4A70-8504-6B77C062C4DE";

        public static readonly List<string> ApplicationNameList = new List<string> { Resources.Strings.IDS_APPLICATION_TITLE };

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
	
	            // The high byte comes first, so a prefix of 0x01 0x2C gives 1 * 256 + 44 = 300
	            // bytes, or 150 UTF-16 characters. At end of stream ReadByte returns -1, which
	            // makes len negative, so an empty string is returned.
	            len = ioStream.ReadByte() * 256;
	            len += ioStream.ReadByte();
	            if (len > 0)
	            {
	                var inBuffer = new byte[len];
	                // A single Read may return fewer than len bytes, so Read is repeated.
	                int offset = 0;
	                while (offset < len)
	                {
	                    int read = ioStream.Read(inBuffer, offset, len - offset);
	                    if (read <= 0)
	                    {
	                        break;
	                    }
	                    offset += read;
	                }
	
	                // If the stream ends early, only the bytes actually read are decoded.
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
	            if (len > UInt16.MaxValue)
	            {
	                // Payloads over 65535 bytes are cut to that size because the prefix can hold
	                // no more. The returned count still uses the full buffer length plus the two
	                // prefix bytes.
	                len = (int)UInt16.MaxValue;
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
