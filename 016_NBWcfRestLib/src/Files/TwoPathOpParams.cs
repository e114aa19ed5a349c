/*
 * Reads source and target paths from the "from_path" and "to_path" query values and trims invalid
 * file-name characters off both ends of each; CopyFileOperator later joins both to the device
 * root.
 */
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class TwoPathOpParams : FileOpParams
    {
        public const string FromPathKey = "from_path";
        public const string ToPathKey = "to_path";

        public string FromPath { get; private set; }
        public string ToPath { get; private set; }

        public TwoPathOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            FromPath = (string)QueryParams[FromPathKey];

            if (FromPath != null)
            {
                FromPath = FromPath.Trim(InvalidFileNameChars);
            }

            ToPath = (string)QueryParams[ToPathKey];

            if (ToPath != null)
            {
                ToPath = ToPath.Trim(InvalidFileNameChars);
            }
        }


        /// <summary>
        /// Valid only when the device name and both paths each pass IsValidPathName.
        /// </summary>
        protected override bool IsValid
        {
            get
            {
                if (!UtilityFunctions.IsValidPathName(DeviceName)
                    || !UtilityFunctions.IsValidPathName(FromPath)
                    || !UtilityFunctions.IsValidPathName(ToPath))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
