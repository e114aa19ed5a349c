namespace Utilities.Common
{
    /// <summary>
    /// The pages of a help picture list, in the order they are shown.
    /// </summary>
    public enum PSLSelector
    {
        HelpIndex1,
        HelpIndex2,
        HelpIndex3,
        HelpIndex4
    }
}
