namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// Constant or variable bitrate.
    /// </summary>
    public enum BitrateMode
    {
        ConstantBitRate,
        VariableBitRate,
        CBR = ConstantBitRate,
        VBR = VariableBitRate
    }
}
