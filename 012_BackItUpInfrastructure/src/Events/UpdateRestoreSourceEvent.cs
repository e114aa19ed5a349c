/*
 * Defines a Prism event carrying a selected restore item as an untyped object plus a list of
 * restore points; both start null and are settable.
 */
namespace BackItUp.Infrastructure.Events
{
    using BIUCore.Core;
    using System.Collections.Generic;
    using System.Windows.Controls;

    public class RestoreSourceChangedArg
    {
        public object SelectedRestoreData { get; set; } = null;
        public IList<RestorePoint> RestorePointList { get; set; } = null;
    }

    public class UpdateRestoreSourceEvent : Microsoft.Practices.Prism.Events.CompositePresentationEvent<RestoreSourceChangedArg> { }
}
