using System;
using System.ComponentModel;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Provides changed events for options tabs.
    /// </summary>
    public interface IOptionsTab
    {
        /// <summary>
        /// Occurs when any property changes.
        /// </summary>
        event EventHandler<PropertyChangedEventArgs> TabPropertyChanged;

        /// <summary>
        /// Called when a options tab is deactivated, for example, by switching the tab.
        /// </summary>
        void OnDeactivated();
    }

    /// <summary>
    /// Interface for notifications on Closing
    /// </summary>
    public interface IOptionsTab2
    {
        /// <summary>
        /// Occurs when the dialog should be closed.
        /// </summary>
        event EventHandler<EventArgs> CloseDialog;
    }
}
