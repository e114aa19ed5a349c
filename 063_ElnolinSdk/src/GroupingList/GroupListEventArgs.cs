using System;

namespace Elnolin.Sdk.GroupingList
{
    /// <summary>
    /// Names the property of a grouping list that changed.
    /// </summary>
    public class GroupListEventArgs : EventArgs
    {
        public GroupListEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }
}
