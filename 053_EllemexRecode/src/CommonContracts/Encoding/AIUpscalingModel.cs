namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The AI upscaling model of a profile; None upscales without it.
    /// </summary>
    public enum AIUpscalingModel
    {
        None,
        Disabled = None
    }
}
