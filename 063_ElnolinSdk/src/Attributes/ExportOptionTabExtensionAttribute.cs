/*
 * Two MEF export attributes that publish a FrameworkElement as an extension area for an option
 * tab. Each carries the target tab id and a priority as metadata, read through
 * IExportOptionTabExtensionMetadata. The classes are the same except for their contract names, so
 * an importer asking for one contract never receives parts exported with the other.
 */
namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for extension areas within OptionTab view.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportOptionTabExtensionAttribute : ExportAttribute, IExportOptionTabExtensionMetadata
    {
        /// <summary>
        /// Contract name the export is registered under; an importer must ask for this same string
        /// to receive these parts.
        /// </summary>
        public const string ImportName = "OptionTabExtension";

        public ExportOptionTabExtensionAttribute(string targetTabId, double priority)
            : base(ImportName, typeof(FrameworkElement))
        {
            this.Priority = priority;
            this.TargetTabId = targetTabId;
        }

        public double Priority { get; private set; }

        /// <summary>
        /// Has a public setter, so it can only be given as a named attribute argument, and it stays
        /// 0 when omitted.
        /// </summary>
        public double Precedence { get; set; }

        public string TargetTabId { get; private set; }
    }

    /// <summary>
    /// MEF metadata for extension areas within OptionTab view.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public sealed class ExportOptionTabExtensionAttribute2 : ExportAttribute, IExportOptionTabExtensionMetadata
    {
        /// <summary>
        /// Differs from the first class's contract, which keeps the two sets of extensions apart.
        /// </summary>
        public const string ImportName = "OptionTabExtension2";

        public ExportOptionTabExtensionAttribute2(string targetTabId, double priority)
            : base(ImportName, typeof(FrameworkElement))
        {
            this.Priority = priority;
            this.TargetTabId = targetTabId;
        }

        public double Priority { get; private set; }

        public double Precedence { get; set; }

        public string TargetTabId { get; private set; }
    }
}
