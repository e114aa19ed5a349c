namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// How the thumbnail views scroll.
    /// </summary>
    public enum ScrollBarMode
    {
        StandardScroll,
        ModernScroll,
        Direct,
        DirectMove,
        Dynamic,
        DynamicMove
    }
}
