namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// How a face grade option compares the grade: the faces of exactly that grade.
    /// </summary>
    public enum FilterOperateType
    {
        Equal
    }
}
