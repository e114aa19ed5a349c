/*
 * Metadata view interfaces that MEF importers use to read the export attributes' properties,
 * matched by property name. The IMultiple variants declare arrays because MEF collects each
 * property of a metadata attribute marked AllowMultiple = true into an array, with one element per
 * applied attribute. For example, a class with view attributes for two modes yields a ViewMode
 * array of length two.
 */
namespace Elnolin.Sdk.Attributes
{
    public interface IExportContextMenuMetadata
    {
        string ViewMode { get; }

        int Priority { get; }

        double Precedence { get; }
    }

    public interface IExportHelpMenuMetadata
    {
        int Priority { get; }

        double Precedence { get; }
    }

    public interface IExportItemInfoInspectorExtension
    {
        Sdk.ViewModels.MediaKindExtension MediaKindExtension { get; }
    }

    public interface IExportItemInfoInspectorMetadata
    {
        Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind MediaKind { get; }
    }

    /// <summary>
    /// Adds the target tab id to the priority pair that both option tab extension attributes
    /// supply.
    /// </summary>
    public interface IExportOptionTabExtensionMetadata : IExportPriorityMetadata
    {
        string TargetTabId { get; }
    }

    /// <summary>
    /// Priority comes from the attribute constructors, while Precedence is an optional named
    /// argument that defaults to 0.
    /// </summary>
    public interface IExportPriorityMetadata
    {
        double Priority { get; }
        double Precedence { get; }
    }

    /// <summary>
    /// MediaKindExtensions comes from the params array of ExportProjectItemsProviderAttribute, so
    /// it is empty, not null, when no values are passed.
    /// </summary>
    public interface IExportProjectItemsMetadata
    {
        double Priority { get; }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        Sdk.ViewModels.MediaKindExtension[] MediaKindExtensions { get; }
    }

    /// <summary>
    /// Sidebar priorities are ints and carry no Precedence.
    /// </summary>
    public interface IExportSidebarItemMetadata
    {
        int Priority { get; }

        string ParentId { get; }
    }

    public interface IExportViewModeMetadata
    {
        string ViewMode { get; }
    }

    /// <summary>
    /// Used by ExportViewModeSelectorAttribute, whose OuterViewMode names the view mode in which
    /// the selector is used.
    /// </summary>
    public interface IExportViewModeSelectorMetadata : IExportPriorityMetadata
    {
        string OuterViewMode { get; }
    }

    public interface IMultipleExportContextMenuMetadata
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        string[] ViewMode { get; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        int[] Priority { get; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        double[] Precedence { get; }
    }

    public interface IMultipleExportHelpMenuMetadata
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        int[] Priority { get; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        double[] Precedence { get; }
    }

    public interface IMultipleExportItemInfoInspectorExtension
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        Sdk.ViewModels.MediaKindExtension[] MediaKindExtension { get; }
    }

    public interface IMultipleExportItemInfoInspectorMetadata
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind[] MediaKind { get; }
    }

    public interface IMultipleExportViewModeMetadata
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification="Required by MEF.")]
        string[] ViewMode { get; }
    }
}
