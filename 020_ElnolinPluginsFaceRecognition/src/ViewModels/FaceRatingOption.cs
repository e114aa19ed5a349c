namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// An option of the face grades: which rating it is, how it compares and the grade it shows.
    /// </summary>
    public class FaceRatingOption
    {
        public string Ratings { get; set; }

        public FilterOperateType OperateType { get; set; }

        public int ShowGrade { get; set; }
    }
}
