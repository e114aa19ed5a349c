using System;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// A face group that was added, removed, renamed or had persons dropped on it.
    /// </summary>
    public class FacesGroupEventArgs : EventArgs
    {
        public FacesGroupEventArgs(FacesGroupViewModel groupItem, FacesGroupAction groupAction)
        {
            GroupItem = groupItem;
            GroupAction = groupAction;
        }

        public FacesGroupViewModel GroupItem { get; private set; }

        public FacesGroupAction GroupAction { get; private set; }
    }
}
