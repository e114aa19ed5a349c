using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper.Editing
{
    /// <summary>
    /// This enumeration represents the third level
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1027:MarkEnumsWithFlags")]
    public enum LevelThree
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// Values are explicit so inserting or reordering members cannot shift the numbers used by
        /// the index in MediaInformationProvider; None stays 0 as the default.
        /// </summary>
        Rotation = 1,
        Flip = 2,
        AutoEnhance = 3,
        AutoExposure = 4,
        AutoColor = 5,
        Crop = 6,
        Straighten = 7,
        RedeyeRemoval = 8,
        Adjust = 9,
        Effects = 10,

        // Image Information group
        ShowMediaInfo = 11,
        ShowTags = 12,
        ShowLocation = 13,
        ShowMovieInfo = 14,

        // Metadata Manager Group
        UpdateGeneralMetadata = 15,
        UpdatePhotoMetadata = 16,
        UpdateVideoMetadata = 17,
        UpdateMusicMetadata = 18,
        UpdateMovieMetadata = 19,
        /// <summary>
        /// 20 is skipped, so the Metadata Manager values are not contiguous; no code may assume a
        /// dense range or compute the next value by adding one.
        /// </summary>
        UpdateTVShowMetadata = 21,

        // Ellemex Show Studio Showware Tools Group
        ChangeTheme = 22,
        ChangeTitle = 23,
        ChangeMusicAndDuration = 24,

        // Ellemex Show Studio Slideshow Group
        TrimVideo = 25,

        // Ellemex Show Studio Slideshow Project
        AddItems = 26,
        /// <summary>
        /// The last value is the current maximum; a new member added after it must take the next
        /// unused number.
        /// </summary>
        ExportSlideshowToFile = 27,
        HandoverToEllemexVideo = 28
    }
}
