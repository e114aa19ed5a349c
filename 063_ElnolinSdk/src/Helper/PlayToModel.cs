using System;
using System.Collections.Generic;
using System.Linq;
using MediaController.PlayTo;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The devices media can be played to: this computer first, then the online devices of the
    /// registered play-to plug-ins, and which one is selected. Changes of the device list, of the
    /// selection and of the temporary disabling run one after another on a command queue.
    /// </summary>
    public class PlayToModel : NotifyPropertyChangedImplementation
    {
        private static readonly PlayToModel instance = new PlayToModel(
            CompositionHelper.Default.Container?.GetExportedValueOrDefault<IPlayToPluginRegistry>() ?? DummyPlayToPluginRegistry.Instance);

        private readonly IPlayToPluginRegistry registry;
        private readonly PlayToCommandQueue queue;
        private readonly object itemsGuard = new object();
        private List<PlayToDeviceItem> items;
        private IPlayToDeviceItem selectedItem;
        private bool isPlayToDisabledTemporarily;
        private bool isBusy;
        private string unavailableDeviceId = string.Empty;

        private PlayToModel(IPlayToPluginRegistry registry)
        {
            this.registry = registry;
            var local = PlayToDeviceItem.Local.Clone();
            local.IsSelected = true;
            items = new List<PlayToDeviceItem> { local };
            selectedItem = local;
            queue = new PlayToCommandQueue(this);
            registry.PluginsChanged += OnRegistryChanged;
            registry.DevicesChanged += OnRegistryChanged;
            queue.Enqueue(new EnumerateAndReportCommand(true));
        }

        public static PlayToModel Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The kinds this computer plays itself.
        /// </summary>
        public static IEnumerable<MediaKind> MainMediaKinds
        {
            get { return new[] { MediaKind.Image, MediaKind.Video, MediaKind.Audio }; }
        }

        /// <summary>
        /// Called after each change of the device list.
        /// </summary>
        public Action DevicesChanged { get; set; }

        public List<PlayToDeviceItem> Items
        {
            get
            {
                lock (itemsGuard)
                {
                    return items;
                }
            }
        }

        public PlayToDeviceItem LocalItem
        {
            get { return Items.FirstOrDefault(i => i.IsLocal) ?? PlayToDeviceItem.Local; }
        }

        public IPlayToDeviceItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (value != null)
                {
                    queue.Enqueue(new SwitchSelectedItemCommand(value));
                }
            }
        }

        public int SelectedIndex
        {
            get
            {
                var current = selectedItem;
                return current == null ? -1 : Items.FindIndex(i => i.Equals(current));
            }
            set
            {
                var list = Items;
                if (value >= 0 && value < list.Count)
                {
                    SelectedItem = list[value];
                }
            }
        }

        /// <summary>
        /// The id of a device that could not be reached; empty when there is none.
        /// </summary>
        public string UnavailableDeviceId
        {
            get { return unavailableDeviceId; }
            set
            {
                unavailableDeviceId = value ?? string.Empty;
                ReportPropertyChanged("UnavailableDeviceId");
            }
        }

        /// <summary>
        /// True when at least one play-to plug-in is registered.
        /// </summary>
        public bool IsPlayToPossible
        {
            get { return registry.EnumPlugins().Any(); }
        }

        public bool IsPlayToDisabledTemporarily
        {
            get { return isPlayToDisabledTemporarily; }
            set { queue.Enqueue(new SwitchIsDisabledTemporarilyCommand(value)); }
        }

        /// <summary>
        /// True while the device list is being read.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            private set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    ReportPropertyChanged("IsBusy");
                }
            }
        }

        internal void EnumerateAndReport(bool isInitializing)
        {
            IsBusy = true;
            try
            {
                var current = selectedItem;
                var newItems = new List<PlayToDeviceItem>();
                var local = PlayToDeviceItem.Local.Clone();
                newItems.Add(local);
                foreach (var plugin in registry.EnumPlugins())
                {
                    foreach (var device in plugin.EnumDevices().Where(d => d != null && d.IsOnline))
                    {
                        newItems.Add(new PlayToDeviceItem(
                            device.DeviceName ?? string.Empty,
                            device.DeviceId,
                            plugin.DeviceCategoryDisplayName ?? string.Empty,
                            plugin.DeviceCategoryId ?? string.Empty,
                            device.ModelDescription,
                            device.SupportMKV,
                            device.SupportMP3,
                            MainMediaKinds.Where(device.CanPlayTo).ToList(),
                            device.DeviceId != UnavailableDeviceId));
                    }
                }

                // A selected device that has gone falls back to this computer.
                var selected = newItems.FirstOrDefault(i => i.Equals(current)) ?? local;
                selected.IsSelected = true;
                lock (itemsGuard)
                {
                    items = newItems;
                }

                selectedItem = selected;
                ReportPropertyChanged("Items", "SelectedItem", "SelectedIndex", "IsPlayToPossible");
                var devicesChanged = DevicesChanged;
                if (devicesChanged != null && !isInitializing)
                {
                    devicesChanged();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        internal void SwitchToInner(ISwitchingContext item)
        {
            if (item == null || item.IsSwitchingCommandStopped)
            {
                return;
            }

            PlayToDeviceItem target = null;
            foreach (var device in Items)
            {
                device.IsSelected = device.DeviceId == item.DeviceId;
                if (device.IsSelected)
                {
                    target = device;
                }
            }

            if (target != null)
            {
                selectedItem = target;
                ReportPropertyChanged("SelectedItem", "SelectedIndex");
            }
        }

        internal void SwitchIsTemporarilyDisabled(bool disabled)
        {
            if (isPlayToDisabledTemporarily != disabled)
            {
                isPlayToDisabledTemporarily = disabled;
                ReportPropertyChanged("IsPlayToDisabledTemporarily");
            }
        }

        private void OnRegistryChanged(object sender, EventArgs e)
        {
            queue.Enqueue(new EnumerateAndReportCommand(false));
        }

        private sealed class PlayToCommandQueue : ControllerCommandQueue<PlayToModel>
        {
            public PlayToCommandQueue(PlayToModel model)
                : base(model, () => "PlayToModel", "PlayTo", 10)
            {
            }
        }
    }
}
