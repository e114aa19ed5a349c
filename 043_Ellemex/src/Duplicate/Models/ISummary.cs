/*
 * Contract for a summary of similar or exact results, reporting kept, removed and remaining
 * duplicate files each as a byte total, a count and two texts.
 */
namespace Ellemex.Duplicate.Models
{
    /// <summary>
    /// Similar is 0, so an unset SummaryTypeEnum reads as Similar.
    /// </summary>
    public enum SummaryTypeEnum
    {
        Similar,
        Exact
    }

    public interface ISummary
    {
        SummaryTypeEnum SummaryType { get; }
        //Keep files
        long KeptFilesBytes { get; set; }
        int KeptFilesNum { get; set; }
        string KeptFilesWeight { get; set; }
        string KeptFilesSizeText { get; set; }

        //removed files
        long RemovedFilesBytes { get; set; }
        string RemovedFilesSizeText { get; set; }
        int RemovedFilesNum { get; set; }
        string RemovedFilesWeight { get; set; }

        //remaining duplicates

        long RemainingDuplicatesBytes { get; set; }
        string RemainingDuplicatesSizeText { get; set; }
        int RemainingDuplicatesNum { get; set; }
        string RemainingDuplicatesWeight { get; set; }

        Duplicate RemainingDuplicate { get; set; }
        Duplicate ResultDup { get; set; }
    }
}
