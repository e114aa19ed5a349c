namespace org.NIDL_PI_World
{
    /// <summary>
    /// Application ids of the licence data that App asks the licence engine about.
    /// </summary>
    public static class NIDL_LI_Applications
    {
        /// <summary>The tagger itself: the id MainWindow checks its limitations with.</summary>
        public const int AI_Tagging_Standard = (int)Ellemex.License.EllemexApplicationId.EllemexApp_EllemexAIPhotoTagger2027;

        /// <summary>The unversioned tagger, the id of its free edition.</summary>
        public const int AI_Photo_Tagger_Basic = (int)Ellemex.License.EllemexApplicationId.EllemexApp_EllemexAIPhotoTagger;
    }
}
