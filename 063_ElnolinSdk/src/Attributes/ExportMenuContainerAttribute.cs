namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// MEF metadata for menu items container.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportMenuContainerAttribute : ExportAttribute, IExportViewModeMetadata
    {
        /// <summary>
        /// Importers must ask for this contract name together with CompositionItemsContainer as the
        /// type. A plain type import will not match this export.
        /// </summary>
        public const string ContractName = "MenuItemsContainer";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="viewMode">
        /// Identifier for the view mode in which to use the menu.
        /// </param>
        public ExportMenuContainerAttribute(string viewMode)
            : base(ContractName, typeof(Sdk.Composition.CompositionItemsContainer))
        {
            // AllowMultiple is true, so one class can serve as the menu container in several view
            // modes, with one view mode per attribute.
            this.ViewMode = viewMode;
        }

        public string ViewMode { get; private set; }
    }
}
