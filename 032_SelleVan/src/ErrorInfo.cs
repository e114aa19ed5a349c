using SelleVan.Assets.Interface;

namespace SelleVan
{
    /// <summary>
    /// One failed file in FailedMessagesDlg: its path, a detail, and why it failed.
    /// </summary>
    public class ErrorInfo
    {
        public ErrorInfo(string path, string detail, AssetAddErrCode errorCode)
        {
            Path = path;
            Detail = detail;
            ErrorCode = errorCode;
        }

        public string Path { get; private set; }

        public string Detail { get; private set; }

        public AssetAddErrCode ErrorCode { get; private set; }

        /// <summary>
        /// The reason's text (string key: the error code's name).
        /// </summary>
        public string Reason
        {
            get { return SelleVan.NVResources.Strings.GetString(ErrorCode.ToString()); }
        }
    }
}
