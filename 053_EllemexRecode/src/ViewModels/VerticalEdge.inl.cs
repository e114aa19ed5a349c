/*
 * Vertical edge choice: None (0, the default), Top or Bottom.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum VerticalEdge
    {
        None, Top, Bottom
    }
}
