namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// How an interlaced source is deinterlaced.
    /// </summary>
    public enum Deinterlacing
    {
        Off,
        DeinterlaceAuto,
        DeinterlaceTopField,
        Bob,
        Reverse_Telecine
    }
}
