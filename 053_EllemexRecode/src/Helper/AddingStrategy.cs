/*
 * Adding strategies: Default is 0 and the default value, with Add and Replace as the alternatives.
 */
namespace Ellemex.Recode.Helper
{
    public enum AddingStrategy
    {
        Default,
        Add,
        Replace
    }
}
