/*
 * Supplies an IPlayToPluginRegistry that holds no plugins and is reached only through the internal
 * Instance singleton. Enumeration yields nothing, and removing all plugins does nothing. The two
 * change events are declared but are raised only by DummyCallHandlers.
 */
using System;
using System.Collections.Generic;
using MediaController.PlayTo;

namespace Elnolin.Sdk.Helper
{
    public class DummyPlayToPluginRegistry : IPlayToPluginRegistry
    {
        // use singleton pattern
        private static readonly DummyPlayToPluginRegistry instance = new DummyPlayToPluginRegistry();
        /// <summary>
        /// Private, so the static field initializer creates the only instance.
        /// </summary>
        private DummyPlayToPluginRegistry()
        {
        }

        internal static DummyPlayToPluginRegistry Instance
        {
            get { return instance; }
        }

        public event System.EventHandler PluginsChanged;
        public event System.EventHandler DevicesChanged;

        public void AddPlugin(IPlayToPlugin plugin)
        {
            throw new System.NotImplementedException();
        }

        public void RemovePlugin(IPlayToPlugin plugin)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAllPlugins()
        {
        }

        public IEnumerable<IPlayToPlugin> EnumPlugins()
        {
            // Returns a new zero-length array on each call, so callers iterating it get no
            // plugins.
            return new IPlayToPlugin[0];
        }

        // for memory leak debugging to avoid unused variable warning
        public void DummyCallHandlers()
        {
            this.PluginsChanged(null, null);
            this.DevicesChanged(null, null);
        }
    }
}
