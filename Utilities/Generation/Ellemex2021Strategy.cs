namespace Utilities.Generation
{
    /// <summary>The 2021 edition of the desktop program.</summary>
    public class Ellemex2021Strategy : DesktopGenerationStrategy
    {
    }
}
