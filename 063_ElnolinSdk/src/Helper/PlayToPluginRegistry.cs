using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using MediaController.PlayTo;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The play-to plug-ins of the hub's container (the DLNA plug-in once it is loaded), each behind its wrapper, and
    /// the device changes they report. PlayToModel lists their devices; the dual playback controllers find a device's
    /// controller through it.
    /// </summary>
    [Export(typeof(IPlayToPluginRegistry))]
    public class PlayToPluginRegistry : IPlayToPluginRegistry
    {
        private readonly object guard = new object();
        private readonly Dictionary<IPlayToPlugin, PlayToInterfaceWrapperIPlayToPlugin> plugins = new Dictionary<IPlayToPlugin, PlayToInterfaceWrapperIPlayToPlugin>();

        public event EventHandler PluginsChanged;

        public event EventHandler DevicesChanged;

        /// <summary>
        /// The exported plug-ins; a plug-in assembly added to the container later joins by recomposition.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        public IEnumerable<IPlayToPlugin> ExportedPlugins
        {
            set
            {
                foreach (var plugin in value.Where(p => !plugins.ContainsKey(p)).ToList())
                {
                    AddPlugin(plugin);
                }
            }
        }

        public void AddPlugin(IPlayToPlugin plugin)
        {
            var wrapper = new PlayToInterfaceWrapperIPlayToPlugin(plugin);
            lock (guard)
            {
                plugins.Add(plugin, wrapper);
            }

            wrapper.DevicesChanged += OnDevicesChanged;
            PluginsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemovePlugin(IPlayToPlugin plugin)
        {
            PlayToInterfaceWrapperIPlayToPlugin wrapper;
            lock (guard)
            {
                if (!plugins.TryGetValue(plugin, out wrapper))
                {
                    return;
                }

                plugins.Remove(plugin);
            }

            wrapper.DevicesChanged -= OnDevicesChanged;
            wrapper.DisconnectAndDisposeInnerObject();
            PluginsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveAllPlugins()
        {
            foreach (var plugin in EnumPluginKeys())
            {
                RemovePlugin(plugin);
            }
        }

        public IEnumerable<IPlayToPlugin> EnumPlugins()
        {
            lock (guard)
            {
                return plugins.Values.ToList();
            }
        }

        private List<IPlayToPlugin> EnumPluginKeys()
        {
            lock (guard)
            {
                return plugins.Keys.ToList();
            }
        }

        private void OnDevicesChanged(object sender, EventArgs e)
        {
            DevicesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
