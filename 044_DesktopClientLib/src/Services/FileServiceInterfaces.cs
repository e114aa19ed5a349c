/*
 * Declares COM-visible contracts for a file service that works on a device addressed by the url
 * given to every call. It covers listing folders, copying files each way, creating and deleting,
 * file and SD card information, closing the connection and opening streams. Browse returns an
 * IFileObjectList, a forward-only cursor read through MoveNext and CurrentFileObject. The
 * IUnknown-only interfaces use member order as vtable order.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using DesktopClientLib.ServiceHttpClient;
using DesktopClientLib.ADB;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace DesktopClientLib.Services
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStreamWrapperDisposable
    {
        void Dispose();
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFileObject
    {
        bool IsDirectory { get; }
        String Name { get; }
        String Path { get; }
        long Size { get; }
        long CreatedTime { get; }
        long ModifiedTime { get; }
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFileObjectList
    {
        IFileObject CurrentFileObject { get; }
        bool MoveNext();
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAndroidSDCard
    {
        String MountPoint { get; }
        String State { get; }
        UInt64 AvailableSpace { get; }
        UInt64 FreeSpace { get; }
    }

    /// <summary>
    /// With no InterfaceType attribute this interface is dual. COM has no overloads, so
    /// type-library export gives the second OpenStream a decorated name.
    /// </summary>
    [ComVisible(true)]
    public interface IFileService
    {
        void Browse(string url, string path, out IFileObjectList children);
        Boolean Upload(string url, string localFile, string devFile);
        Boolean Download(string url, string devFile, string localFile);
        Boolean CreateFile(string url, string devFile);
        Boolean CreateFolder(string url, string folderPath);
        Boolean DeleteFile(string url, string filePath);
        Boolean IsFileExist(string url, string filePath, out IFileObject fileInfo);
        Boolean GetFileInfo(string url, string filePath, out IFileObject fileInfo);
        void GetSDCardInfo(string url, out IAndroidSDCard storageInfo);
        void DestroyConnect(string url);
        void OpenStream([In] String url, [In] String filePath, out System.Runtime.InteropServices.ComTypes.IStream stream);
        IStream OpenStream(String url, String filePath, int offset, int count);
    }
}
