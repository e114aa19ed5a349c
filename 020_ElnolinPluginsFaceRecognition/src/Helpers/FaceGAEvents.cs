namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// The names of the usage events the face views report (GAnalyticsHelper).
    /// </summary>
    internal static class FaceGAEvents
    {
        public const string CatogoryManagePhoto = "Manage Photo";

        public const string MovingFaceToAnotherPerson = "Moving Face To Another Person";

        public const string LabelManagePhoto = "Manage Photo";
    }
}
