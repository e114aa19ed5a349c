namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Whether a person group of the face stack holds a named or an unnamed person.
    /// </summary>
    public enum FacePersonGroupingKind
    {
        NamedPerson,
        UnnamedPerson
    }
}
