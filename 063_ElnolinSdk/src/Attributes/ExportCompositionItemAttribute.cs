/*
 * Abstract base for export attributes that carry a view mode; it calls the parameterless export
 * constructor, so the contract comes from the decorated member's type.
 */
using System;
using System.ComponentModel.Composition;

namespace Elnolin.Sdk.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public abstract class ExportCompositionItemAttribute : ExportAttribute, IExportViewModeMetadata
    {
        protected ExportCompositionItemAttribute(string viewMode)
        {
            this.ViewMode = viewMode;
        }

        public string ViewMode { get; private set; }
    }
}
