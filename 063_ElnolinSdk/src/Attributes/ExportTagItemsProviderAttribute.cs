namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.Composition;

    /// <summary>
    /// MEF metadata for tag item providers that are not used as sources for the sidebar.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportTagItemsProviderAttribute : ExportAttribute
    {
        /// <summary>
        /// The separate contract name keeps these providers out of the "SidebarItemsProvider"
        /// import, even though ITagItemsProvider derives from IItemsProvider.
        /// </summary>
        public const string ContractName = "TagItemsProvider";

        public ExportTagItemsProviderAttribute()
            : base(ContractName, typeof(ITagItemsProvider))
        {
        }
    }
}
