/*
 * Exports a class under the IContextMenuItemFactory contract type with no explicit name, so the
 * contract name derives from that type; Priority and Precedence, fixed at construction, become
 * export metadata.
 */
using System;
using System.ComponentModel.Composition;

namespace Elnolin.Sdk.Attributes
{
    using Elnolin.Sdk.Composition;

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportHelpMenuItemAttribute : ExportAttribute, IExportHelpMenuMetadata
    {
        public ExportHelpMenuItemAttribute(int priority, double precedence)
            : base(typeof(IContextMenuItemFactory))
        {
            this.Priority = priority;
            this.Precedence = precedence;
        }

        public int Priority { get; private set; }

        public double Precedence { get; private set; }
    }
}
