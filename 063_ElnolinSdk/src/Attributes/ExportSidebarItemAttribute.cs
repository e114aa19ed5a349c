namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for statically provided sidebar items.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportSidebarItemAttribute : ExportAttribute, IExportSidebarItemMetadata
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentId">
        /// The id of the parent category to insert the item to.
        /// </param>
        /// <param name="priority">
        /// The priority of the item to exactly specify it's sort order within the sidebar.
        /// </param>
        public ExportSidebarItemAttribute(string parentId, int priority)
            : base(typeof(SidebarItem))
        {
            this.ParentId = parentId;
            // Priorities are ints and come from SidebarValues. For example, LibraryPriority + 130
            // gives 4130 for the photo category.
            this.Priority = priority;
        }

        public int Priority { get; private set; }

        /// <summary>
        /// SidebarValues.RootId is null, so a null ParentId places the item at the top level.
        /// </summary>
        public string ParentId { get; private set; }
    }
}
