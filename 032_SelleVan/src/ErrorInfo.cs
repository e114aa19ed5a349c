using SelleVan.Assets.Interface;

namespace SelleVan
{
    /// <summary>
    /// One failed file in FailedMessagesDlg: its path and why it failed (the detail is not shown).
    /// </summary>
    public class ErrorInfo
    {
        public ErrorInfo(string path, string detail, AssetAddErrCode errorCode)
        {
            Path = path;
            ErrorCode = errorCode;
        }

        public string Path { get; private set; }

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
