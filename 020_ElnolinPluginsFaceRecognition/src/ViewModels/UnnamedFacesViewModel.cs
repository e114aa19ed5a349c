namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// The state of a loaded UnnamedFace
    /// </summary>
    public enum UnnamedFaceState
    {
        /// <summary>
        /// To be determined
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Very low level of confidence
        /// </summary>
        Suggested = 0,

        /// <summary>
        /// High level of confidence
        /// </summary>
        Confirmed = 1
    }

    /// <summary>
    /// Force and FolderChanged take implicit values 1 and 2, so reordering or inserting members
    /// changes stored or compared numbers.
    /// </summary>
    public enum UpdateQueryMode
    {
        Default = 0,
        Force,
        FolderChanged
    }

}
