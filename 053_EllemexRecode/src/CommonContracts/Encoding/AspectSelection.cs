namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The output aspect ratio of a profile.
    /// </summary>
    public enum AspectSelection
    {
        Auto_AS,
        _16_9_AS,
        Apply_Keep_Ratio
    }
}
