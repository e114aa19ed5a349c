/*
 * Exports a class as an ItemInfoInspector under the caller's contract name, with the given
 * MediaKind exposed as metadata; several attributes let one class cover several kinds.
 */
using System;
using System.ComponentModel.Composition;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Attributes
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportItemInfoInspectorAttribute : ExportAttribute, IExportItemInfoInspectorMetadata
    {
        public ExportItemInfoInspectorAttribute(string contractName, MediaKind kind)
            : base(contractName, typeof (ItemInfoInspector))
        {
            MediaKind = kind;
        }

        public MediaKind MediaKind { get; private set; }
    }
}
