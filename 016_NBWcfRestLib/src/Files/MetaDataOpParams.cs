/*
 * Reads a metadata request's path and list flag from the query, normalizing the path to a
 * relative, backslash-separated form that IsValid checks with IsValidPathName.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class MetaDataOpParams : FileOpParams
    {
        public const string PathKey = "path";
        public const string ListKey = "list";

        public string WorkingPath { get; private set; }
        public bool IsList { get; private set; }


        public MetaDataOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
           
            // Any exception here is swallowed, leaving WorkingPath null.
            try
            {
                WorkingPath = (string) QueryParams[PathKey];
                if (WorkingPath != null)
                {
                    // E.g. "/Photos/Trip/a.jpg" loses its leading slash, then any invalid
                    // file-name characters at either end, and becomes "Photos\Trip\a.jpg".
                    WorkingPath = WorkingPath.TrimStart(new[] {'/'});
                    WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
                    WorkingPath = WorkingPath.Replace("/", "\\");
                }
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                // A missing value makes the lookup or ToString throw, which is caught as false;
                // only "true" in any letter case sets the flag.
                var listStr = QueryParams[ListKey].ToString();
                IsList = !string.IsNullOrEmpty(listStr) &&
                         string.Equals(listStr, "true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (KeyNotFoundException)
            {
                IsList = false;
            }
            catch (Exception)
            {
                IsList = false;
            }           
        }

        protected override bool IsValid
        {
            get { return UtilityFunctions.IsValidPathName(WorkingPath); }
        }
    }
}
