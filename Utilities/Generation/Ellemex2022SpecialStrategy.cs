namespace Utilities.Generation
{
    /// <summary>The 2022 special edition of the desktop program.</summary>
    public class Ellemex2022SpecialStrategy : DesktopGenerationStrategy
    {
    }
}
