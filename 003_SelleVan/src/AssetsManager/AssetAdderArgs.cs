/*
 * Carries the results of adding media. AssetAdderProgressChangedArgs describes one file by name,
 * error code and the created asset, which the adder leaves null when the file failed.
 * AssetAdderCompletedArgs holds the HasError and IsCancelled flags that the adder sets while it
 * works through a request.
 */
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Result of adding a single media file.
    /// </summary>
    public sealed class AssetAdderProgressChangedArgs
    {
        public AssetAdderProgressChangedArgs(string fileName, AssetAddErrCode errCode, FileAsset fileAsset)
        {
            FileName = fileName;
            ErrCode = errCode;
            FileAsset = fileAsset;
        }

        public string FileName { get; set; }

        public AssetAddErrCode ErrCode { get; set; }

        public FileAsset FileAsset { get; set; }
    }

    /// <summary>
    /// Result of a whole adding request.
    /// </summary>
    public sealed class AssetAdderCompletedArgs
    {
        public AssetAdderCompletedArgs(bool hasError, bool isCancelled)
        {
            HasError = hasError;
            IsCancelled = isCancelled;
        }

        public bool HasError { get; set; }

        public bool IsCancelled { get; set; }
    }
}
