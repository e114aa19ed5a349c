using System;

namespace SelleVan.EffectProperties.Interface
{
    /// <summary>
    /// An action on the property panel, for the given item.
    /// </summary>
    public class PropertyActionEventArgs : EventArgs
    {
        public PropertyActionEventArgs(PropertyAction action, object item)
        {
            Action = action;
            Item = item;
        }

        public PropertyAction Action { get; private set; }

        public object Item { get; private set; }
    }
}
