namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The output frame rate of a profile, in 1/1000 frames per second. Default keeps the
    /// source's rate; Custom takes the rate entered.
    /// </summary>
    public enum FrameRate
    {
        Default = 0,
        Custom = -1
    }
}
