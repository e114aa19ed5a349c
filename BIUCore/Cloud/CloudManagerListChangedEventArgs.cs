using System;

namespace BIUCore.Cloud
{
    /// <summary>
    /// An account added to or removed from the cloud manager's list.
    /// </summary>
    public class CloudManagerListChangedEventArgs : EventArgs
    {
        public enum ListChangedType
        {
            Added,
            Deleted
        }

        public CloudManagerListChangedEventArgs(ListChangedType type, ICloud cloud)
        {
            Type = type;
            Cloud = cloud;
        }

        public ListChangedType Type { get; private set; }

        public ICloud Cloud { get; private set; }
    }
}
