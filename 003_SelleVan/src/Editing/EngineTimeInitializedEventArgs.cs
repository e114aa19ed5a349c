/*
 * Defines an event-argument type that carries no data beyond EventArgs.
 */
using System;

namespace SelleVan.Editing
{
    public class EngineTimeInitializedEventArgs : EventArgs
    {
        public EngineTimeInitializedEventArgs()
        {
        }
    }
}
