namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// How far the face scanner's initialization is.
    /// </summary>
    public enum FaceScannerInitializeState
    {
        None,
        Processing,
        Success,
        Failed
    }
}
