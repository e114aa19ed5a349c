using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
#if CODE_ANALYSIS
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
#endif
    [Flags]
    [Guid("8DA9056A-DE3C-4C37-A0D9-0BB287207145")]
    [ComVisible(true)]
    public enum GtnpCourse
    {
        None = 0x0,
        ThumbnailFileExists = 0x1,
        ThumbnailFileIsHereAndCurrent = 0x2,
        PoisonedInGmds = 0x4,
        MediaKindUnspecified = 0x8,
        MediaKindPicture = 0x10,
        MediaKindMusic = 0x20,
        MediaKindVideo = 0x40,
        MediaKindOther = 0x80,
        ExtractionResultOk = 0x100,
        ExtractionResultNoAccess = 0x200,
        ExtractionResultPoisoned = 0x400,
        Extraction = 0x1000,
        OutOfProcess = 0x2000,
        DiffIsMultipleOfOneHour = 0x4000,
        Failed2GetUriFromSourceId = 0x8000,
        StoreOrUpdateGmds = 0x10000,
        ThumbnailStored = 0x20000,
        StoreAsPoisoned = 0x40000,
        NonFixableProblem = 0x80000,
        UnchangedPoisened = 0x100000,
        ThumbnailWasCurrentPMS = 0x200000,
        UpdatedThumbnail = 0x400000,
        // Other names of the steps above.
        Undefined = None,
        ThumbnailAlreadyExists = ThumbnailFileExists,
        ThumbnailIsCurrent = ThumbnailFileIsHereAndCurrent,
        FileIsPoisoned = PoisonedInGmds,
        MediaKindUndefined = MediaKindUnspecified,
        ExtractOk = ExtractionResultOk,
        ExtractNoAccess = ExtractionResultNoAccess,
        ExtractFail = ExtractionResultPoisoned,
        ExtractThumbnail = Extraction,
        ExtractThumbnailOop = OutOfProcess,
        FileUriIsNull = Failed2GetUriFromSourceId,
    }

}
