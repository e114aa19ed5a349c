/*
 * Holds the set of PlayTo plugins through add, remove, remove-all and enumerate calls, raising
 * PluginsChanged for the set and DevicesChanged for devices.
 */
using System;
using System.Collections.Generic;

namespace MediaController.PlayTo
{
    public interface IPlayToPluginRegistry
    {
        event EventHandler PluginsChanged;

        event EventHandler DevicesChanged;

        void AddPlugin(IPlayToPlugin plugin);

        void RemovePlugin(IPlayToPlugin plugin);

        void RemoveAllPlugins();

        IEnumerable<IPlayToPlugin> EnumPlugins();
    }
}
