/*
 * Represents one Kwik device in the sidebar, with a fixed title, the device view model as item
 * context and that model's eject command as the item's button command. Its automation id is built
 * from the parent's id and the item's current position. Explicit disposal releases nothing, while
 * a non-disposing cleanup call reports the object as not disposed.
 */
using System;
using System.Globalization;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.ViewModels;


namespace Elnolin.ViewModels
{
    public class KwikDeviceSidebarItem : SidebarItem, IDisposable
    {
        /// <summary>
        ///     Creates a new instance of <see cref="KwikDeviceSidebarItem"/>.
        /// </summary>
        /// <param name="sidebarTitle">The string that shall be displayed in the sidebar as this sidebar items title.</param>
        /// <param name="icon">The system path to this sidebar items icon.</param>
        /// <param name="viewMode">A value representing the view mode of this section.</param>
        /// <param name="viewModel">The associated <see cref="DeviceItemViewModel"/>.</param>
        public KwikDeviceSidebarItem(string sidebarTitle, string icon, string viewMode, DeviceItemViewModel viewModel)
            : base(icon, viewMode, viewModel)
        {
            // The base constructor has already received the view model by this point, so a null
            // argument reaches the base before this check throws.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            SidebarTitle = sidebarTitle;
            ButtonCommand = viewModel.EjectDeviceCommand;
        }

        #region Overrides of SidebarItem

        /// <summary>
        ///     Gets the automation id for this <see cref="SidebarItem"/>.
        /// </summary>
        /// <value>A string containing the automation id for this <see cref="SidebarItem"/>.</value>
        public override string AutomationId
        {
            get
            {
                // Parent must be set, and the index is the item's current zero-based position, so
                // the third item under "Sidebar.KwikDevices" gives "Sidebar.KwikDevices.2", while
                // an item missing from Items gets -1.
                int index = Parent.Items.IndexOf(this);
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", Parent.AutomationId, index);
            }
        }
        #endregion

        /// <summary>
        ///     Gets the associated device item view model for this sidebar item.
        /// </summary>
        public DeviceItemViewModel CurrentDeviceItemViewModel
        {
            get
            {
                // Returns null when the item context is not a DeviceItemViewModel.
                return ItemContext as DeviceItemViewModel;
            }
        }

        #region IDisposable Members

        /// <summary>
        ///     Performs the object cleanup of this class on an explicit invocation of the <see cref="IDisposable.Dispose"/> method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Performs the object cleanup.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Explicit disposal has nothing to release here; only the disposing-false path acts,
            // calling ObjectNotDisposedError.
            if (!disposing)
            {
                this.ObjectNotDisposedError();
            }
        }

        #endregion
    }
}
