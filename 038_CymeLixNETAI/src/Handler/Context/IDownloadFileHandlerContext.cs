/*
 * Fields the download handler needs: the remote URLs, the target folder, and two lists it fills
 * with saved paths and failed URLs.
 */
using System.Collections.Generic;
using CymeLix.NET.AI.Executer;
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using CymeLix.NET.Utils;

namespace CymeLix.NET.AI.Handler.Context
{
    public interface IDownloadFileHandlerContext : IHandlerContext
    {
        string LocalFolderToSave { get; set; }
        IList<string> RemoteFileURLs { get; set; }

        IList<string> DownloadSuccessfulList { get; set; }
        IList<string> DownloadFailureList { get; set; }
    }
}
