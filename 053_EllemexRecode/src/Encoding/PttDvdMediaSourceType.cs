namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Types of DVD media sources.
    /// </summary>
    public enum PttDvdMediaSourceType
    {
        /// <summary>
        /// Members take implicit values, so DvdToFile is 0 and the default.
        /// </summary>
        DvdToFile,
        DvdToDvd,
    }
}
