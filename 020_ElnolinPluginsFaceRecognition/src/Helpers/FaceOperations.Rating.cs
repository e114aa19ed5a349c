namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    public static partial class FaceOperations
    {
        /// <summary>
        /// The rating of the face grade options that stands for a face of good quality.
        /// </summary>
        public const string RatingQute = "Qute";
    }
}
