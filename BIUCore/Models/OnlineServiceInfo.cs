using System;

namespace BIUCore.Models
{
    /// <summary>
    /// The account data of a job's online target, stored with the job.
    /// </summary>
    public class OnlineServiceInfo
    {
        public string UserName { get; set; }

        public string Host { get; set; }

        public string Password { get; set; }

        public string RootDirectory { get; set; }

        public string BaseAddressAbsoluteUri { get; set; }

        public long UsedSpace { get; set; }

        public long TotalSpace { get; set; }

        public string WebDavCustomTypeName { get; set; }

        /// <summary>Forgets the account data.</summary>
        public void Clear()
        {
            UserName = null;
            Host = null;
            Password = null;
            RootDirectory = null;
            BaseAddressAbsoluteUri = null;
            UsedSpace = 0;
            TotalSpace = 0;
            WebDavCustomTypeName = null;
        }

        /// <summary>The kind of WebDAV server by its stored name; null when the name is none of them.</summary>
        public WebDavCustomType? ToWebDavCustomTypeEnum()
        {
            WebDavCustomType type;
            if (Enum.TryParse(WebDavCustomTypeName, out type))
                return type;
            return null;
        }
    }
}
