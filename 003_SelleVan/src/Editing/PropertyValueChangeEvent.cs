/*
 * A typed event built on CompositeWpfEvent whose payload is PropertyValueChangeEventArgs.
 */
using SelleVan.Common;
using SelleVan.EffectProperties.Interface;

namespace SelleVan.Editing
{
    public class PropertyValueChangeEvent : CompositeWpfEvent<PropertyValueChangeEventArgs> { }
}
