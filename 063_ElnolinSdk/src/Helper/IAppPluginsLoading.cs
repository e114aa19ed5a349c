/*
 * Reports whether plugin loading has completed, both as a flag and as an event.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    public interface IAppPluginsLoading
    {
        event EventHandler PluginsLoadingCompleted; 
        bool IsPluginsLoadingCompleted { get; }
    }
}
