#pragma warning disable 1591

namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.InteropServices;

    // The Outlook application and mail item of the Outlook type library, declared as embedded
    // interop types beside _MailItem and OlItemType: the calls go to an installed Outlook through
    // IDispatch. Without Outlook, creating the application throws COMException.

    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface _Application
    {
        [DispId(266)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItem([In] OlItemType ItemType);
    }

    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    [TypeIdentifier]
    public interface Application : _Application
    {
    }

    [ComImport]
    [Guid("0006F03A-0000-0000-C000-000000000046")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ApplicationClass
    {
    }

    [ComImport]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface MailItem : _MailItem
    {
    }
}

#pragma warning restore 1591
