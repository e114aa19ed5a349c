namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Live guide ids of the elements a step names (the area and the item within it).
    /// </summary>
    public enum ElementDefine
    {
        // The callers' names, numbered from 1 (their original values are unknown; 0 stays free for none).
        Movie = 1,
        Movie_Watchlist = 2
    }
}
