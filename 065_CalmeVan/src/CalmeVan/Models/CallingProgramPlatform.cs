namespace CalmeVan.Models
{
    /// <summary>
    /// The kind of program that handed pictures over with a collection file.
    /// </summary>
    public enum CallingProgramPlatform
    {
        Desktop,
    }
}
