namespace Ellemex.Library
{
    /// <summary>
    /// The items a drag starts from. The list is not generic, so elements are untyped.
    /// </summary>
    public interface IDragSource
    {
        System.Collections.IList Items { get; }
    }
}
