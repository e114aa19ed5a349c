/*
 * Adds the single path parameter, read from the path key of the merged query or body values;
 * IsValid defers to UtilityFunctions.IsValidPathName.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    class OnePathOpParams : FileOpParams
    {
        public const string PathKey = "path";
        public OnePathOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null) : base(basePath, requestQueryParams, requestBody)
        {
            WorkingPath = (string)QueryParams[PathKey];
            // Trimming removes leading separators, so Path.Combine treats the value as relative.
            // Example: "/docs/a.txt" becomes "docs/a.txt".
            if (WorkingPath != null)
                WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
        }

        public string WorkingPath { get; private set; }

        protected override bool IsValid
        {
            get { return UtilityFunctions.IsValidPathName(WorkingPath); }
        }

        
    }
}
