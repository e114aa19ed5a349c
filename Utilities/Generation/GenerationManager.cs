namespace Utilities.Generation
{
    /// <summary>
    /// The edition ("generation strategy") of the program that runs: this build is the desktop
    /// edition, not the Windows Store one.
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

        public bool IsWindowsStoreStrategy
        {
            get { return false; }
        }
    }
}
