/*
 * An items provider for tags that raises ItemsChanged and reports whether it is initialized.
 */
namespace Elnolin.Sdk.Composition
{
    using System;

    public interface ITagItemsProvider : Interfaces.IItemsProvider
    {
        event EventHandler<TagItemsChangedEventArgs> ItemsChanged;
        bool Initialized { get; }
    }
}
