/*
 * Data holders for the header of a file-browser JSON document. JsonHeader wraps one HeaderInfo and
 * exposes its source root.
 */
namespace BackItUp.Infrastructure.FileExplorerDatas
{

    public class HeaderInfo
    {
        public string Product;
        public int Major;
        /// <summary>
        /// Minor defaults to an empty string, while the other string fields start as null.
        /// </summary>
        public string Minor = string.Empty;
        public string SrcRoot;
        public string Guid;
        public string JobGuid;
        public string BackupGuid;
    }

    public class JsonHeader
    {
        public HeaderInfo Header;
        /// <summary>
        /// Returns an empty string, never null, when either the header or its SrcRoot is missing.
        /// </summary>
        public string RootPath
        {
            get
            {
                if (Header == null)
                {
                    return string.Empty;
                }
                if (Header.SrcRoot == null)
                {
                    return string.Empty;
                }
                return Header.SrcRoot;
            }
        }
    }


}
