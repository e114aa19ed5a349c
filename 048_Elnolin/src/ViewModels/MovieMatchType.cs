/*
 * Numbered from 1 like MatchType, so zero is not a named movie match source.
 */
namespace Elnolin.ViewModels
{
    public enum MovieMatchType
    {
        Custom = 1,
        Original = 2,
        Online = 3,
    }
}
