/*
 * Declares a CompositeWpfEvent type whose payload is EngineTimeInitializedEventArgs.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class EngineTimeInitializedEvent : CompositeWpfEvent<EngineTimeInitializedEventArgs> { }
}
