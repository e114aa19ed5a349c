using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SelleVan.Editing;
using Xunit;

namespace Editing.Tests
{
    /// <summary>
    /// The waveform fetcher's use of the on-disk waveform cache of a media file.
    /// </summary>
    public class WaveformTests
    {
        [Fact]
        public void ACacheBuiltForAnotherAudioStreamIsNotReused()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string mediaFile = Path.Combine(folder, "clip.mp4");
            File.WriteAllBytes(mediaFile, new byte[16]);
            // The manager names a file's cache after the MD5 of its upper-cased name; the cache is
            // placed in the test folder, as the application data folder is Windows-only.
            string name = "F_" + BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(mediaFile.ToUpperInvariant()))).Replace("-", "").ToLowerInvariant();
            WaveformCache cache = (WaveformCache)Activator.CreateInstance(typeof(WaveformCache), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Path.Combine(folder, name) }, null);
            var caches = (Dictionary<string, WaveformCache>)typeof(WaveformCacheManager).GetField("_caches", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(WaveformCacheManager.Instance);
            lock (caches)
            {
                caches.Add(name, cache);
            }
            try
            {
                Assert.Same(cache, WaveformCacheManager.Instance[mediaFile, false]);
                // The cache holds the first 20 s block (7200 max/min pairs) of audio stream 0.
                WaveformCacheHeader header = new WaveformCacheHeader(0, 20, 12, 30);
                cache.WriteHeaderInfo(ref header);
                cache.WriteSampleBlock(0, new byte[7200 * 4]);

                AudioWaveFetcher fetcher = new AudioWaveFetcher();
                ManualResetEvent done = new ManualResetEvent(false);
                fetcher.RunWorkerCompleted += (s, e) => done.Set();
                Assert.True(fetcher.GetWaveformAsync(new WaveformRequestUnit("1", mediaFile, 1, 0, 200000000, 100, 0)));
                Assert.True(done.WaitOne(10000));

                WaveformCacheHeader read = default(WaveformCacheHeader);
                Assert.True(cache.ReadFileHeaderInfo(ref read));
                Assert.Equal(1, read.AudioStreamId);
                Assert.Null(cache.ReadSampleBlock(0));
            }
            finally
            {
                lock (caches)
                {
                    caches.Remove(name);
                }
                Directory.Delete(folder, true);
            }
        }
    }
}
