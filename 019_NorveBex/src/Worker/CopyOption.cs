using NorveBex.Util;

namespace NorveBex.Worker
{
    public class CopyOption
    {
        public CopyOption(string source, string target, bool copy, long totalSize, SpeedBucket speedBucket)
        {
            Source = source;
            Target = target;
            Copy = copy;
            TotalSize = totalSize;
            SpeedBucket = speedBucket;
        }

        /// <summary>A folder, an ISO file or a disc image.</summary>
        public string Source { get; }

        /// <summary>The drive's root.</summary>
        public string Target { get; }

        public bool Copy { get; }

        public long TotalSize { get; }

        /// <summary>Collects the bytes written, for the time estimate.</summary>
        public SpeedBucket SpeedBucket { get; }

        public override string ToString() => $"Copy={Copy}, Source={Source}, Target={Target}, TotalSize={TotalSize}";
    }
}
