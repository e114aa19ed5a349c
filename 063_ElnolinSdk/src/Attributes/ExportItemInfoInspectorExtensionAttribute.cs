/*
 * Like the item info inspector export, but its metadata is a MediaKindExtension instead of a
 * MediaKind; the contract name comes from the caller and the export type is ItemInfoInspector.
 */
using System;
using System.ComponentModel.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Attributes
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportItemInfoInspectorExtensionAttribute : ExportAttribute, IExportItemInfoInspectorExtension
    {
        public ExportItemInfoInspectorExtensionAttribute(string contractName, MediaKindExtension mediaKindExtension)
            : base(contractName, typeof(ItemInfoInspector))
        {
            MediaKindExtension = mediaKindExtension;
        }

        public MediaKindExtension MediaKindExtension { get; private set; }
    }
}
