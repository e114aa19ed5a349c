namespace Elnolin.Sdk.List
{
    /// <summary>
    /// A panel whose scrolling can be animated.
    /// </summary>
    public interface IScrollAnimation
    {
        bool IsScrollAnimationEnabled { get; set; }
    }
}
