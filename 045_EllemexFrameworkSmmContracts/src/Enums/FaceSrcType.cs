namespace Ellemex.Framework.SmmContracts.Enums
{
    /// <summary>
    /// Where a face of the library comes from (the face's SrcType column); a face that the
    /// detection found has none of these (0).
    /// </summary>
    public enum FaceSrcType
    {
        /// <summary>
        /// A face registered for a person (a reference face of that person).
        /// </summary>
        Register = 1,
    }
}
