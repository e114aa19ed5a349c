/*
 * Raises ImportFromDeviceStarting with WPF drag event arguments.
 */
using System;
using System.Windows;

namespace Elnolin.Sdk.ViewModels
{
    public interface IPhotobook
    {
        event EventHandler<DragEventArgs> ImportFromDeviceStarting;
    }
}
