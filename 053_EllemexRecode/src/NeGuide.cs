namespace Ellemex.Recode
{
    /// <summary>
    /// The guide's levels and function ids as the program's pages write them (<c>NeGuide.X</c>):
    /// inside Ellemex.Recode this name is found before the guide's namespace.
    /// </summary>
    internal abstract class NeGuide : global::NeGuide.GuideIds
    {
    }
}
