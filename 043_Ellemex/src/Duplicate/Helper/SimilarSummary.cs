using Ellemex.Duplicate.Models;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The figures of the similar detection's summary: what was kept, removed and is left, in files,
    /// bytes and as text.
    /// </summary>
    public class SimilarSummary : ISummary
    {
        public SummaryTypeEnum SummaryType
        {
            get { return SummaryTypeEnum.Similar; }
        }

        public long KeptFilesBytes { get; set; }

        public int KeptFilesNum { get; set; }

        public string KeptFilesWeight { get; set; }

        public string KeptFilesSizeText { get; set; }

        public long RemovedFilesBytes { get; set; }

        public string RemovedFilesSizeText { get; set; }

        public int RemovedFilesNum { get; set; }

        public string RemovedFilesWeight { get; set; }

        public long RemainingDuplicatesBytes { get; set; }

        public string RemainingDuplicatesSizeText { get; set; }

        public int RemainingDuplicatesNum { get; set; }

        public string RemainingDuplicatesWeight { get; set; }

        public Duplicate RemainingDuplicate { get; set; }

        public Duplicate ResultDup { get; set; }
    }
}
