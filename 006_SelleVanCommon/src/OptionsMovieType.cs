namespace SelleVan.Common
{
    /// <summary>
    /// Movie type of a title.
    /// </summary>
    public enum OptionsMovieType
    {
        None
    }
}
