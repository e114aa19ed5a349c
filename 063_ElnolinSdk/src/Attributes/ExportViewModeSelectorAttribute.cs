namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.Composition;

    /// <summary>
    /// MEF metadata for the selector for the view mode selection in an inner view mode.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportViewModeSelectorAttribute : ExportAttribute, IExportViewModeSelectorMetadata
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="outerViewMode">
        /// Identifier for the view mode in which to use the selector.
        /// </param>
        /// <param name="priority">
        /// The selector's priority.
        /// </param>
        public ExportViewModeSelectorAttribute(string outerViewMode, double priority)
            : base(typeof(IViewModeSelector))
        {
            // OuterViewMode names the enclosing view mode in which the selector appears, not the
            // inner mode it selects.
            this.OuterViewMode = outerViewMode;
            this.Priority = priority;
        }

        public string OuterViewMode { get; private set; }

        public double Priority { get; private set; }

        /// <summary>
        /// This is optional and can only be set as a named argument, so it stays 0 when unset.
        /// </summary>
        public double Precedence { get; set; }
    }
}
