namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Which persons a view shows.
    /// </summary>
    public enum FacePersonFilterMode
    {
        Undefined,
        All,
        NamedPersons,
        UnnamedPersons
    }
}
