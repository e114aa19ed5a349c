using System;
using System.IO;

namespace SelleVan.Editing
{
    /// <summary>
    /// The waveform blocks of one media file, kept on disk: a header file and one file per block,
    /// named by the block's start time.
    /// </summary>
    public class WaveformCache
    {
        private readonly string _basePath;
        private readonly object _locker = new object();

        internal WaveformCache(string basePath)
        {
            _basePath = basePath;
        }

        private string HeaderPath
        {
            get { return _basePath + ".hdr"; }
        }

        private string BlockPath(long startTime)
        {
            return _basePath + "_" + startTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + ".blk";
        }

        /// <summary>
        /// False when there is no readable header.
        /// </summary>
        public bool ReadFileHeaderInfo(ref WaveformCacheHeader header)
        {
            lock (_locker)
            {
                try
                {
                    if (!File.Exists(HeaderPath))
                    {
                        return false;
                    }
                    using (BinaryReader reader = new BinaryReader(File.OpenRead(HeaderPath)))
                    {
                        header = new WaveformCacheHeader(reader.ReadByte(), reader.ReadUInt32(), reader.ReadUInt32(), reader.ReadUInt32());
                    }
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the header; the blocks of an earlier header are dropped.
        /// </summary>
        public void WriteHeaderInfo(ref WaveformCacheHeader header)
        {
            lock (_locker)
            {
                string folder = Path.GetDirectoryName(_basePath);
                Directory.CreateDirectory(folder);
                foreach (string block in Directory.GetFiles(folder, Path.GetFileName(_basePath) + "_*.blk"))
                {
                    File.Delete(block);
                }
                using (BinaryWriter writer = new BinaryWriter(File.Create(HeaderPath)))
                {
                    writer.Write(header.AudioStreamId);
                    writer.Write(header.SecondsPerGrabbing);
                    writer.Write(header.SamplesPerFrameMax);
                    writer.Write(header.FrameRateMax);
                }
            }
        }

        /// <summary>
        /// The block starting at the time, or null when it is not cached.
        /// </summary>
        public byte[] ReadSampleBlock(long startTime)
        {
            lock (_locker)
            {
                string path = BlockPath(startTime);
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
        }

        public void WriteSampleBlock(long startTime, byte[] samples)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }
            lock (_locker)
            {
                File.WriteAllBytes(BlockPath(startTime), samples);
            }
        }
    }
}
