namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// What was done to a person in a view.
    /// </summary>
    public enum PersonAction
    {
        Renamed
    }
}
