/*
 * One source of PlayTo devices under a category id and display name; it lists devices, finds an
 * online one by id, and signals DevicesChanged.
 */
using System;
using System.Collections.Generic;

namespace MediaController.PlayTo
{
    public interface IPlayToPlugin
    {
        event EventHandler DevicesChanged;

        string DeviceCategoryId { get; }

        string DeviceCategoryDisplayName { get; }

        IEnumerable<IPlayToDevice> EnumDevices();

        IPlayToDevice TryGetOnlineDevice(string deviceId);
    }
}
