/*
 * Represents one incoming transfer and collects its bytes either in memory or in a file on disk.
 * The three-argument constructor reads a JSON type descriptor through JsonHelper to get the mime
 * type, an optional file path and a success flag. File transfers open their FileStream lazily on
 * first access to Content, while thumbnails and all other kinds get a MemoryStream at once. Build
 * appends each chunk and reports whether more data is expected. Cancel closes and deletes a partly
 * written file.
 */
using Ellemex.Library;
using Ellemex.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class DataTransfer
    {
        /// <summary>
        /// Values compared against the descriptor's mimeType; only File and Thumbnail get special
        /// handling here.
        /// </summary>
        public const string Metadata = "metadata";
        public const string Thumbnail = "thumbnail";
        public const string Browse = "browse";
        public const string File = "file";
        public const string FileChanged = "file_changed";
        public const string SendFile = "send_file";

        private Stream content;

        /// <summary>
        /// Leaves ContentType unset and creates no stream, so Content returns null for an instance
        /// built only this way.
        /// </summary>
        public DataTransfer(string name, ulong size)
        {
            this.Name = name;
            this.Size = size;
            this.Result = true;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public DataTransfer(string name, string type, ulong size)
            : this(name, size)
        {
            StringReader reader = new StringReader(type);
            IDictionary<string, object> jsObject = new Dictionary<string, object>();
            JsonHelper.DeserializeJSObject(jsObject, reader);
            // The descriptor must contain mimeType and result, plus filePath for file and
            // thumbnail kinds; a missing key throws KeyNotFoundException.
            this.ContentType = (string)jsObject["mimeType"];

            if (this.ContentType == File)
            {
                this.Path = AirBurnDevice.PathFromApple((string)jsObject["filePath"]);
            }
            else if (this.ContentType == Thumbnail)
            {
                this.Path = AirBurnDevice.PathFromApple((string)jsObject["filePath"]);
                this.content = new MemoryStream();
            }
            else
            {
                this.content = new MemoryStream();
            }

            // Only the exact string success sets Result true; any other value makes it false.
            this.Result = (string)jsObject["result"] == "success";
        }

        public string Name
        {
            get;
            set;
        }
        public string ContentType
        {
            get;
            set;
        }
        public ulong Size
        {
            get;
            set;
        }
        /// <summary>
        /// The file is created on first access, so a file transfer that never receives data never
        /// touches the disk; FileMode.Create overwrites any existing file at Path.
        /// </summary>
        public Stream Content
        {
            get
            {
                if (this.content == null)
                {
                    if (this.ContentType == File)
                    {
                        this.content = new FileStream(this.Path, FileMode.Create, FileAccess.Write);
                    }
                }

                return this.content;
            }
        }
        public string Path
        {
            get;
            set;
        }
        public ulong Position
        {
            get;
            set;
        }
        public bool Result
        {
            get;
            set;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public bool Build(byte[] data)
        {
            if (this.Content == null)
            {
                Trace.TraceError("DataTransfer-Build-can't write data of type {0}", this.ContentType);
            }

            this.Content.Write(data, 0, data.Length);
            // Counts bytes received. Example: Size 1000 with chunks of 600 and 400 gives Position
            // 600 and returns true, then 1000 and returns false.
            this.Position += (uint)data.Length;

            if (this.Position < this.Size)
            {
                return true;
            }

            // On completion a file stream is closed so the file is flushed and released, while a
            // memory stream is rewound to 0 so the caller can read it from the start.
            if (this.ContentType == File)
            {
                if (content != null)
                {
                    content.Close();
                }
            }
            else
            {
                this.Content.Position = 0;
            }

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Cancel()
        {
            // Only file transfers whose stream was opened are cleaned up; memory content is left
            // as is, and an unopened file transfer leaves any existing file alone.
            if (this.ContentType == File && this.content != null)
            {
                this.content.Close();

                if (!this.Path.IsNullOrEmpty() && System.IO.File.Exists(this.Path))
                {
                    try
                    {
                        System.IO.File.Delete(this.Path);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }
    }
}
