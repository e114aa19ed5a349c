namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for taskbar.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportTaskbarAttribute : ExportAttribute, IExportViewModeMetadata
    {
        /// <summary>
        /// The export is a FrameworkElement under this name, one per view mode. AllowMultiple lets
        /// one taskbar serve several modes.
        /// </summary>
        public const string ContractName = "Taskbar";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewMode">
        /// Identifier for the view mode in which to use the taskbar.
        /// </param>
        public ExportTaskbarAttribute(string viewMode)
            : base(ContractName, typeof(FrameworkElement))
        {
            // Each view mode should have only one taskbar export if the importer expects a single
            // match.
            this.ViewMode = viewMode;
        }

        public string ViewMode { get; private set; }
    }
}
