/*
 * Exports a class as FrameworkElement content under the fixed custom header bar contract, with
 * ViewMode as metadata; several attributes on one class give one export per view mode.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace Elnolin.Sdk.Attributes
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportCustomHeaderBarContentAttribute : ExportAttribute, IExportViewModeMetadata
    {
        public const string ContractName = "CustomHeaderBar";

        public ExportCustomHeaderBarContentAttribute(string viewMode)
            : base(ContractName, typeof(FrameworkElement))
        {
            this.ViewMode = viewMode;
        }

        public string ViewMode
        {
            get;
            private set;
        }
    }
}
