namespace Ellemex.Framework.SmmContracts
{
    public enum ExtendedPropertyKey
    {
        None = 0x0,
        OriginalFilePath = 0x1000,
        FolderTags = 0x1001,
        [MetadataIdMapping("NMDS.MetaData.MP4CreationTime", ExtractionLevel.Fast)]
        MP4CreationTime = 0x1002,
        [MetadataIdMapping("NMDS.MetaData.MP4ModificationTime", ExtractionLevel.Fast)]
        MP4ModificationTime = 0x1003,
        [MetadataIdMapping("NMDS.MetaData.Rotation", ExtractionLevel.Fast)]
        Rotation = 0x1004,
        [MetadataIdMapping("NMDS.MetaData.BitDepth", ExtractionLevel.Fast)]
        BitDepth = 0x1005,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HDR")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.HDR", ExtractionLevel.Fast)]
        HDR = 0x1006,
        [MetadataIdMapping("NMDS.MetaData.ColorPrimaries", ExtractionLevel.Fast)]
        ColorPrimaries = 0x1007,
        [MetadataIdMapping("NMDS.MetaData.TransferCharacteristics", ExtractionLevel.Fast)]
        TransferCharacteristics = 0x1008,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Coeffs")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.MatrixCoeffs", ExtractionLevel.Fast)]
        MatrixCoeffs = 0x1009,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Framerate"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Numerater")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.FramerateNumerater", ExtractionLevel.Fast)]
        FramerateNumerater = 0x100A,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Donominator"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Framerate")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.FramerateDonominator", ExtractionLevel.Fast)]
        FramerateDonominator = 0x100B,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Idc")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.GeneralProfileIdc", ExtractionLevel.Fast)]
        GeneralProfileIdc = 0x100C,
        [MetadataIdMapping("NMDS.MetaData.GPano.CroppedAreaImageHeightPixels", ExtractionLevel.Fast)]
        CroppedAreaImageHeightPixels = 0x100D,
        [MetadataIdMapping("NMDS.MetaData.GPano.CroppedAreaImageWidthPixels", ExtractionLevel.Fast)]
        CroppedAreaImageWidthPixels = 0x100E,
        [MetadataIdMapping("NMDS.MetaData.GPano.CroppedAreaLeftPixels", ExtractionLevel.Fast)]
        CroppedAreaLeftPixels = 0x100F,
        [MetadataIdMapping("NMDS.MetaData.GPano.CroppedAreaTopPixels", ExtractionLevel.Fast)]
        CroppedAreaTopPixels = 0x1010,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pano")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.GPano.FullPanoHeightPixels", ExtractionLevel.Fast)]
        FullPanoHeightPixels = 0x1011,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pano")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.GPano.FullPanoWidthPixels", ExtractionLevel.Fast)]
        FullPanoWidthPixels = 0x1012,
        [MetadataIdMapping("NMDS.MetaData.GPano.ProjectionType", ExtractionLevel.Fast)]
        ProjectionType = 0x1013,
        [MetadataIdMapping("NMDS.MetaData.Person.Count", ExtractionLevel.Fast)]
        PersonCount = 0x1014,
        [MetadataIdMapping("NMDS.MetaData.Person.PersonDisplayName", ExtractionLevel.Fast)]
        PersonDisplayName = 0x1015,
        [MetadataIdMapping("NMDS.MetaData.Person.Rectangle", ExtractionLevel.Fast)]
        PersonRectangle = 0x1016,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "CID")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.Person.PersonLiveCID", ExtractionLevel.Fast)]
        PersonLiveCID = 0x1017,
        [MetadataIdMapping("NMDS.MetaData.Person.AlternateProperty", ExtractionLevel.Fast)]
        PersonAlternateProperty = 0x1018,
        [MetadataIdMapping("NMDS.MetaData.Person.PersonTagType", ExtractionLevel.Fast)]
        PersonTagType = 0x1019,
        [MetadataIdMapping("NMDS.MetaData.Person.PersonEmailDigest", ExtractionLevel.Fast)]
        PersonEmailDigest = 0x101A,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.IPTC.CopyrightNotice", ExtractionLevel.Fast)]
        IPTCCopyright = 0x101B,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.IPTC.ByLine", ExtractionLevel.Fast)]
        IPTCCreator = 0x101C,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.IPTC.City", ExtractionLevel.Fast)]
        IPTCCity = 0x101D,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.IPTC.CountryPrimaryLocationName", ExtractionLevel.Fast)]
        IPTCCountry = 0x101E,
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        #endif
        [MetadataIdMapping("NMDS.MetaData.IPTC.CountryPrimaryLocationCode", ExtractionLevel.Fast)]
        IPTCCountryCode = 0x101F,
        // Other names of the keys above.
        RotationDegree = Rotation,
        VideoRotation = Rotation,
        Framerate = FramerateNumerater,
        FramerateDen = FramerateDonominator,
        Copyright = IPTCCopyright,
        ImageIptcExtCopyrightNotice = IPTCCopyright,
        Author = IPTCCreator,
        Artist = IPTCCreator,
        ImageIptcExtByline = IPTCCreator,
        City = IPTCCity,
        Country = IPTCCountry,
        CountryCode = IPTCCountryCode,
        CountryIso = IPTCCountryCode,
    }
}
