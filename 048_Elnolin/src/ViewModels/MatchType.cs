/*
 * Metadata match sources numbered from 1, so default(MatchType), which is zero, is not a named
 * member.
 */
namespace Elnolin.ViewModels
{
    public enum MatchType
    {
        Custom = 1,
        Original = 2,
        Gracenote = 3,
    }
}
