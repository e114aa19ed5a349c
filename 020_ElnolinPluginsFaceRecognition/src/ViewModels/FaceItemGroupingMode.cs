namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// How the face items of a view are grouped.
    /// </summary>
    public enum FaceItemGroupingMode
    {
        Undefined,
        Person,
        PersonKey,
        FaceKey,
        FaceKind,
        UnnamedFaceState,
        Folder,
        Day,
        Month,
        Year,
        Recent
    }
}
