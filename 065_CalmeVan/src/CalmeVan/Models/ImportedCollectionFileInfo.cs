using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CalmeVan.Models
{
    /// <summary>
    /// The collection file ("-icf") by which programs hand pictures to each other: an XML file
    /// holding the sending program and the list of files,
    /// &lt;ImportedCollectionFileInfo&gt;&lt;CallingProgramInfo&gt;...&lt;/CallingProgramInfo&gt;
    /// &lt;ImportedFileList&gt;&lt;ImportedFile&gt;&lt;FilePath&gt;...
    /// </summary>
    public class ImportedCollectionFileInfo
    {
        public CallingProgramInfo CallingProgramInfo { get; set; }

        public List<ImportedFile> ImportedFileList { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ImportedCollectionFileInfo));

        public static void Save(ImportedCollectionFileInfo info, string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                serializer.Serialize(stream, info);
            }
        }

        /// <summary>
        /// The collection file read back; null when it is missing or not a collection file.
        /// </summary>
        public static ImportedCollectionFileInfo Load(string fileName)
        {
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return serializer.Deserialize(stream) as ImportedCollectionFileInfo;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return null;
            }
        }
    }
}
