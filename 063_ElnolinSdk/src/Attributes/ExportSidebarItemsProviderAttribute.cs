namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for statically provided sidebar item providers.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportSidebarItemsProviderAttribute : ExportAttribute, IExportSidebarItemMetadata
    {
        /// <summary>
        /// Providers must be imported by this name and IItemsProvider together. ITagItemsProvider
        /// exports use "TagItemsProvider" instead, so they stay out of the sidebar.
        /// </summary>
        public const string ContractName = "SidebarItemsProvider";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentId">
        /// The id of the root item to append the provided items to.
        /// </param>
        /// <param name="priority">
        /// The priority of the item to exactly specify it's sort order within the sidebar.
        /// </param>
        public ExportSidebarItemsProviderAttribute(string parentId, int priority)
            : base(ContractName, typeof(IItemsProvider))
        {
            this.ParentId = parentId;
            // This uses the same int priority scale as ExportSidebarItemAttribute, so providers
            // and single items sort together.
            this.Priority = priority;
        }

        public int Priority { get; private set; }

        public string ParentId { get; private set; }
    }
}
