/*
 * Wraps export metadata and exposes the view modes listed under its "ViewMode" key. When the
 * metadata is null or lacks that key, it traces a warning and falls back to an empty list.
 */
namespace Elnolin.Sdk.Controls
{
    using System.Collections.Generic;
    using System.Diagnostics;

    public class MetadataView
    {
        private string[] viewModes;

        public MetadataView(IDictionary<string, object> metadata)
        {
            object value;

            if (metadata != null && metadata.TryGetValue("ViewMode", out value))
            {
                // The value must be a string array; any other type makes the cast throw.
                this.viewModes = (string[])value;
            }
            else
            {
                Trace.TraceWarning("ITaskbarItem export: no ViewMode defined");
                this.viewModes = new string[0];
            }
        }

        public IEnumerable<string> ViewModes
        {
            get { return this.viewModes; }
        }
    }
}
