namespace Elnolin.Sdk.List
{
    /// <summary>
    /// A container that a drop can land on: TargetItem is the item it shows.
    /// </summary>
    public interface IDropTargetItem
    {
        object TargetItem { get; }
    }
}
