namespace CalmeVan.Generation
{
    /// <summary>
    /// The edition ("generation strategy") of the program that runs: this build is the desktop
    /// edition.
    /// </summary>
    public class GenerationManager
    {
        private static readonly GenerationManager instance = new GenerationManager();

        private GenerationManager()
        {
            GenerationStrategy = new DesktopGenerationStrategy();
        }

        public static GenerationManager Instance
        {
            get { return instance; }
        }

        public DesktopGenerationStrategy GenerationStrategy { get; private set; }
    }
}
