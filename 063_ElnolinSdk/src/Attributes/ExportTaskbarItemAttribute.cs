namespace Elnolin.Sdk.Attributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// MEF metadata for taskbar.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | 
        AttributeTargets.Property | 
        AttributeTargets.Field, 
        AllowMultiple = true)]
    public sealed class ExportTaskbarItemAttribute : ExportCompositionItemAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewMode">
        /// Identifier for the view mode in which to use the taskbar item.
        /// </param>
        public ExportTaskbarItemAttribute(string viewMode)
            :base(viewMode)
        {
        }
    }
}
