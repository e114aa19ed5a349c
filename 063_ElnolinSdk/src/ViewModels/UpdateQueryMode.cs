namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// How a view reads its items again: as usual, or even when nothing seems changed.
    /// </summary>
    public enum UpdateQueryMode
    {
        Default,
        Normal = Default,
        Force,
    }
}
