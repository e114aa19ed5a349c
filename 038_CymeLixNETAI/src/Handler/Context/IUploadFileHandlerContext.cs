/*
 * Fields the upload handler reads and writes: the local file, the upload address, the bearer
 * token, and the URL that the upload returns.
 */
namespace CymeLix.NET.AI.Handler.Context
{
    using CymeLix.NET.AI.Executer;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;
    public interface IUploadFileHandlerContext : IHandlerContext
    {
        string LocalFilePath { get; set; }
        string UploadedFileUrl { get; set; }
        string UploadAddress { get; set; }
        string Token { get; set; }
    }
}
