namespace Utilities.Generation
{
    /// <summary>The 2028 edition of the desktop program.</summary>
    public class Ellemex2028Strategy : DesktopGenerationStrategy
    {
    }
}
