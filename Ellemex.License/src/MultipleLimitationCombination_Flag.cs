namespace Ellemex.License
{
    /// <summary>How the limitations of a multiple read combine: all must be granted, or any one.</summary>
    public enum MultipleLimitationCombination_Flag
    {
        MLC_ALL = 0,
        MLC_ANY = 1,
    }
}
