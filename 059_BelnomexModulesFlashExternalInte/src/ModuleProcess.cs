/*
 * Gathers shared definitions for the external interface: string constants for application modes,
 * control flags and page names, a connectivity enum and the InitialParameters struct. It also
 * declares three internal callback delegate types and the reader interfaces that
 * ProjectReaderFactory.Create returns.
 */
using System.Windows.Forms;

namespace Belnomex.Modules.Flash.ExternalInterface
{
    public static class ApplicationMode
    {
        public const string Normal = "normal";
        public const string ViewOnly = "viewOnly";
        public const string OrderOnly = "orderOnly";
    }

    /// <summary>
    /// Failure is the first member and so has value 0, which makes it the value of an uninitialised
    /// ConnectivityStatus.
    /// </summary>
    public enum ConnectivityStatus
    {
        Failure,
        Down,
        Up
    }

    public static class ModuleControlFlags
    {
        /// <summary>
        /// Each flag ends in a semicolon, so flags can be joined by plain concatenation; for
        /// example, Debug + Console gives "debug;console;".
        /// </summary>
        public const string Debug = "debug;";
        public const string Console = "console;";
    }

    public static class PageName
    {
        public const string ProductSelection = "PRODUCT_SELECTION";
        public const string ThemeSelection = "THEME_SELECTION";
        public const string PhotoSelection = "PHOTO_SELECTION";
        public const string Edition = "EDITION";
        public const string Customize = "CUSTOMIZE";
        public const string Preview = "PREVIEW";
    }
}

namespace Belnomex.Modules.Flash.ExternalInterface.Model
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct InitialParameters
    {
        public bool EnableSelectPhotosButton;
        public bool EnableAddPhotosToSelectionButton;
        public Photo[] DefaultAutofillPhotoSelection;
        public string ProjectSaveDocument;
        public string ProjectRecoveryDocument;
        public bool Fill;
        public bool EnableCollagePreviewService;
    }
}

namespace Belnomex.Modules.Flash.ExternalInterface
{
    /// <summary>
    /// Each delegate takes the uid string first, then its payload of photos, nodes or initial
    /// parameters.
    /// </summary>
    internal delegate void ModuleGetPhotoItemsEventCallbackHandler(string uid, Model.Photo[] photos);
    internal delegate void ModuleGetPhotoNodesEventCallbackHandler(string uid, Model.IPhotoNode[] nodes);
    internal delegate void ModuleInitEventCallbackHandler(string uid, Model.InitialParameters initialParameters);
}
namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    [System.CLSCompliant(false)]
    public interface IProjectReader
    {
        string Document { get; }
        string ProductId { get; }
        string ProductPlu { get; }
        string ThemeUrl { get; }
        string[] Photos { get; }
        string[] AutofillPhotos { get; }

        /// <summary>
        /// Quantity is a uint, which is not CLS-compliant, so both the member and the interface are
        /// marked CLSCompliant(false).
        /// </summary>
        [System.CLSCompliant(false)]
        uint Quantity { get; }
    }

    [System.CLSCompliant(false)]
    public interface IProjectPageReader : IProjectReader
    {
        /// <summary>
        /// Pages exists only on this subinterface, so a caller holding an IProjectReader needs a
        /// type test before reading it.
        /// </summary>
        int Pages { get; }
    }
}
