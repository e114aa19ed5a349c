namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// MEF metadata for plugins of an overall system.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportPluginAttribute : ExportAttribute, IExportPriorityMetadata
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="priority">
        /// The plugin's priority.
        /// </param>
        public ExportPluginAttribute(double priority)
            : base(typeof(IPlugin))
        {
            // The priority is stored as metadata only. Any ordering of plugins happens on the
            // importing side.
            this.Priority = priority;
        }

        public double Priority { get; private set; }

        /// <summary>
        /// This is optional and can only be set as a named argument, so it stays 0 when omitted.
        /// </summary>
        public double Precedence { get; set; }
    }
}
