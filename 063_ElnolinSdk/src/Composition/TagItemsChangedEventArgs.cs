/*
 * Event data telling which kind of change happened to tag items and which items it affected; both
 * are fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace Elnolin.Sdk.Composition
{
  public class TagItemsChangedEventArgs : EventArgs
  {
    public TagItemsChangedEventArgs(TagItemsChangedType type, IEnumerable<ITagItem> items)
    {
      this.ChangeType = type;
      this.Items = items;
    }

    public TagItemsChangedType ChangeType { get; private set; }

    public IEnumerable<ITagItem> Items { get; private set; }
  }
}
