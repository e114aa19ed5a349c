/*
 * A typed event built on CompositeWpfEvent whose payload is PropertyActionEventArgs.
 */
using SelleVan.Common;
using SelleVan.EffectProperties.Interface;

namespace SelleVan.Editing
{
    public class PropertyActionEvent : CompositeWpfEvent<PropertyActionEventArgs> { }
}
