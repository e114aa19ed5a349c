namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// What was done to a face group.
    /// </summary>
    public enum FacesGroupAction
    {
        Add,
        Remove,
        Rename,
        Drop
    }
}
