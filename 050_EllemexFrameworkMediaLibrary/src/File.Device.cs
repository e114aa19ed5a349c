using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The members the Wi-Fi device sync (063 AirBurnDevice, WebdavDevice) reads on a file of the
    /// device library. They are worked out from the stored columns and the folder, so they cannot be
    /// used inside a query that the database runs.
    /// </summary>
    public partial class File
    {
        /// <summary>
        /// The drive of the file's folder.
        /// </summary>
        public Drive Drive
        {
            get
            {
                var folder = this.Folder;
                return folder == null ? null : folder.Drive;
            }
        }

        /// <summary>
        /// The file's path on its drive: folder, name and extension as stored (the path a device
        /// reports for it).
        /// </summary>
        public string Path
        {
            get
            {
                var folder = this.Folder;
                return (folder == null ? string.Empty : folder.FolderName) + this.FileName + this.Extension;
            }
        }

        /// <summary>
        /// The MD5 of <see cref="Path"/> (lower-case hex of its UTF-8 bytes): the key under which a
        /// device reports a file as deleted.
        /// </summary>
        public string PersistentIDHash
        {
            get
            {
                using (var md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(this.Path));
                    var text = new StringBuilder(hash.Length * 2);
                    foreach (var b in hash)
                    {
                        text.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                    }
                    return text.ToString();
                }
            }
        }

        /// <summary>
        /// The file's unique id (<see cref="UniqueId"/>) as a Guid; Guid.Empty when it holds none.
        /// </summary>
        public Guid SMAFileId
        {
            get
            {
                Guid id;
                return Guid.TryParse(this.UniqueId, out id) ? id : Guid.Empty;
            }
        }
    }
}
