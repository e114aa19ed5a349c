/*
 * Exports a class as a WPF ContextMenu under the fixed contract name, tagged with a view mode;
 * MetadataAttribute turns ViewMode into export metadata, and one class may carry several.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Elnolin.Sdk.Attributes
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportContextMenuAttribute : ExportAttribute, IExportViewModeMetadata
    {
        public const string ContractName = "ContextMenu";

        public ExportContextMenuAttribute(string viewMode)
            : base(ContractName, typeof(ContextMenu))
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
