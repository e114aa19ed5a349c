/*
 * Marks context menu items for a view mode; Priority and Precedence are optional named arguments
 * that default to 0 and travel with ViewMode as export metadata.
 */
using System;
using System.ComponentModel.Composition;

namespace Elnolin.Sdk.Attributes
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)
    ]
    public sealed class ExportContextMenuItemAttribute : ExportCompositionItemAttribute, IExportContextMenuMetadata
    {
        public ExportContextMenuItemAttribute(string viewMode)
            : base(viewMode)
        {
        }

        public int Priority { get; set; }

        public double Precedence { get; set; }
    }
}
