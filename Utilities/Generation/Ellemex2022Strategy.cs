namespace Utilities.Generation
{
    /// <summary>The 2022 edition of the desktop program.</summary>
    public class Ellemex2022Strategy : DesktopGenerationStrategy
    {
    }
}
