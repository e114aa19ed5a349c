using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper.Editing
{
    /// <summary>
    /// This enumeration represents the second level
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    public enum LevelTwo
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// Numbering restarts at 1 in each enum, so a number alone does not identify a member
        /// without its enum type.
        /// </summary>
        PhotoEditing = 1,

        // spell Medadata to refer Medadata Management
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "Medadata")]
        MedadataManage = 2,
        /// <summary>
        /// The misspelled name is kept as it stands, so renaming it would break every reference and
        /// the code analysis suppression keyed on that spelling.
        /// </summary>
        EditSlideshowProject = 3
    }
}
