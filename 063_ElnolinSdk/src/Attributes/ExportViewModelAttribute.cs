namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for import item info viewmodels.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportViewModelAttribute : ExportAttribute
    {
        // Exporting not by type, but by string.

        public ExportViewModelAttribute(string contractName)
            : base(contractName, typeof(ViewModelBase))
        {
        }
    }
}
