/*
 * Reads a commit request's destination path from the "path" query value and the upload id from
 * "upload_id", trimming invalid file-name characters off both ends of the path while keeping
 * interior ones. The request is valid only when the path passes IsValidPathName and the id is not
 * blank.
 */
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class CommitChunkUploadParams : FileOpParams
    {
        public const string PathKey = "path";
        public const string UploadIdKey = "upload_id";

        public string WorkingPath { get; private set; }
        public string UploadID { get; private set; }

        public CommitChunkUploadParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            WorkingPath = (string)QueryParams[PathKey];
            UploadID = (string)QueryParams[UploadIdKey];

            if (WorkingPath != null)
            {
                WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
            }
        }

        protected override bool IsValid
        {
            get
            {
                return UtilityFunctions.IsValidPathName(WorkingPath)
                    && !string.IsNullOrWhiteSpace(UploadID);
            }
        }
    }
}
