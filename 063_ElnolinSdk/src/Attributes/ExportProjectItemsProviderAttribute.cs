namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for project item providers.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportProjectItemsProviderAttribute : ExportAttribute, IExportProjectItemsMetadata
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="priority">
        /// The priority of the provider.
        /// </param>
        /// <param name="mediaKindExtensions">
        /// The <see cref="MediaKindExtension"/> values to accept the items of the provider.
        /// </param>
        public ExportProjectItemsProviderAttribute(double priority,
            params MediaKindExtension[] mediaKindExtensions)
            : base(typeof(IItemsViewModel))
        {
            this.Priority = priority;
            // Because of params, an attribute with no extensions stores an empty array rather than
            // null.
            this.MediaKindExtensions = mediaKindExtensions;
        }

        public double Priority { get; private set; }

        /// <summary>
        /// MEF metadata requires an array here, which is why this is an array and not a collection.
        /// </summary>
        public MediaKindExtension[] MediaKindExtensions { get; private set; }
    }
}
