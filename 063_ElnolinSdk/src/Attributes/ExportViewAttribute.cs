/*
 * MEF export of a FrameworkElement under the "View" contract, tagged with the view mode it serves;
 * AllowMultiple lets one class export itself for several view modes.
 */
namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for mainviewmodel's modes
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportViewAttribute : ExportAttribute, IExportViewModeMetadata
    {
        public const string ContractName = "View";

        public ExportViewAttribute(string viewMode)
            :base(ContractName, typeof(FrameworkElement))
        {
            this.ViewMode = viewMode;
        }

        public string ViewMode { get; private set; }
    }
}
