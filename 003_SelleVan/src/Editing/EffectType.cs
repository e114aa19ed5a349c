/*
 * Effect kinds with explicit values 0 to 7, transform properties listed first.
 */
namespace SelleVan.Editing
{
    public enum EffectType
    {
        AnchorPoint = 0,
        Position = 1,
        Scale = 2,
        Rotation = 3,
        Opacity = 4,
        AudioLevel = 5,
        Custom = 6,
        BasicEffect = 7,
    }
}
