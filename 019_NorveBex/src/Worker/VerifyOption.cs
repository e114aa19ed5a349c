/*
 * Carries what a read-back check needs: the per-file hashes, the source and target paths, the
 * on/off switch, a total size and a SpeedBucket. Every value is fixed at construction.
 */
using System.Collections.Generic;
using System.IO;
using NorveBex.Util;

namespace NorveBex.Worker
{
    public class VerifyOption
    {
        public VerifyOption(IReadOnlyDictionary<FileInfo, string> hash, string source, string target, bool verify, long totalSize, SpeedBucket speedBucket)
        {
            Hash = hash;
            Source = source;
            Target = target;
            Verify = verify;
            TotalSize = totalSize;
            SpeedBucket = speedBucket;
        }

        /// <summary>SHA-256 of each source file, taken before the copy.</summary>
        public IReadOnlyDictionary<FileInfo, string> Hash { get; }

        public string Source { get; }

        public string Target { get; }

        public bool Verify { get; }

        public long TotalSize { get; }

        /// <summary>Collects the bytes read back, for the time estimate.</summary>
        public SpeedBucket SpeedBucket { get; }

        /// <summary>
        /// Because of Hash?.Count, a null dictionary prints as an empty Files= instead of throwing.
        /// </summary>
        public override string ToString() => $"Verify={Verify}, Source={Source}, Target={Target}, Files={Hash?.Count}";
    }
}
