namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for menu items.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportOptionTabAttribute : ExportAttribute, IExportPriorityMetadata
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="priority">
        /// The priority, with which the tab should be shown in the options dialog.
        /// </param>
        public ExportOptionTabAttribute(double priority)
            : base(typeof(OptionTab))
        {
            // OptionTabValues holds the priorities of the built-in tabs. A value between two of
            // them places the new tab between those tabs.
            this.Priority = priority;
        }

        public double Priority { get; private set; }

        /// <summary>
        /// This can only be set as a named argument on the attribute, and it stays 0 when left
        /// unset.
        /// </summary>
        public double Precedence { get; set; }
    }
}
