/*
 * Frames strings for the named pipe that one instance uses to hand its command line to another.
 * Each message is a two-byte big-endian length followed by that many UTF-16 little-endian bytes.
 * WriteString sends one frame and ReadString reads one; both return an empty string or 0 instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SelleVan
{
    public class StreamString
    {
        #region Public Fields

        // Defines the data protocol for reading and writing strings on our stream
        private Stream ioStream;
        
        public static readonly List<string> ApplicationNameList = new List<string> {"Ellemex Video"};

        /// <summary>
        /// Shared by both ends; the client in App connects with this name on the local machine ".".
        /// </summary>
        public const string pipeName = "1D785150-7016-44B7-8CB6-7CD324B796A1";

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// To recieve data from named pipe.
        /// </summary>
        /// <returns></returns>
        public string ReadString()
        {
            try
            {
                int len = 0;
                // Length is the high byte times 256 plus the low byte; for example, bytes 1 and 44
                // give 300. At end of stream both reads return -1, giving -257, so the result is
                // empty.
                len = ioStream.ReadByte() * 256;
                len += ioStream.ReadByte();
                if (len > 0)
                {
                    var inBuffer = new byte[len];
                    int total = 0;
                    // Read may return fewer bytes than asked, so it loops until len bytes arrive.
                    // A return of 0 means the peer stopped mid-message, and the partial data is
                    // dropped.
                    while (total < len)
                    {
                        int n = ioStream.Read(inBuffer, total, len - total);
                        if (n <= 0)
                        {
                            return "";
                        }
                        total += n;
                    }

                    return streamEncoding.GetString(inBuffer);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// To send data to named pipe.
        /// </summary>
        /// <returns></returns>
        public int WriteString(string outString)
        {
            try
            {
                byte[] outBuffer = streamEncoding.GetBytes(outString);
                int len = outBuffer.Length;
                // The length field holds at most 65535, so longer payloads are cut to that many
                // bytes.
                if (len > UInt16.MaxValue)
                {
                    len = (int)UInt16.MaxValue;
                }
                // High byte first, then low byte; for example, 300 is written as 1 and 44.
                ioStream.WriteByte((byte)(len / 256));
                ioStream.WriteByte((byte)(len & 255));
                ioStream.Write(outBuffer, 0, len);
                ioStream.Flush();

                // Counts the full encoded length plus the 2 header bytes.
                return outBuffer.Length + 2;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        #endregion

        #region private Fields

        // Encoding for the stream (# of bytes for a character).
        private UnicodeEncoding streamEncoding;

        #endregion

    }

    /// <summary>
    /// Event arguments carrying an array of folder paths.
    /// </summary>
    public class StreamStringArgs : EventArgs
    {
        public StreamStringArgs()
        {
        }

        public string[] Folders { get; set; }
    }
}
