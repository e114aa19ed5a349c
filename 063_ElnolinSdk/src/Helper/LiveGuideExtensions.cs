namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The numbers of the guide levels that <see cref="LiveGuideHelper.Select"/> takes.
    /// </summary>
    public static class LiveGuideExtensions
    {
        public static int ToInt(this LevelOne level) => (int)level;

        public static int ToInt(this MediaLibraryBrowsing.LevelTwo level) => (int)level;

        public static int ToInt(this MediaLibraryBrowsing.LevelThree level) => (int)level;
    }
}
