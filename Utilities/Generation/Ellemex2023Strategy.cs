namespace Utilities.Generation
{
    /// <summary>The 2023 edition of the desktop program.</summary>
    public class Ellemex2023Strategy : DesktopGenerationStrategy
    {
    }
}
