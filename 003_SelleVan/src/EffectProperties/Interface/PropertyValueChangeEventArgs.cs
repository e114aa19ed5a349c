using SelleVan.Editing;
using System;

namespace SelleVan.EffectProperties.Interface
{
    /// <summary>
    /// A property of an item took a new value (Index: the engine index, -1 for none).
    /// </summary>
    public class PropertyValueChangeEventArgs : EventArgs
    {
        public PropertyValueChangeEventArgs(VisualItem item, string name, int index, object value)
        {
            Item = item;
            Name = name;
            Index = index;
            Value = value;
        }

        public VisualItem Item { get; private set; }

        public string Name { get; private set; }

        public int Index { get; private set; }

        public object Value { get; private set; }
    }
}
