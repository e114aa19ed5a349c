/*
 * Holds the folder settings for temporary files, burn logs, output and subtitles. It seeds them
 * with per-user defaults and saves them as string attributes of one XML element.
 */
using System;
using System.IO;
using System.Xml.Linq;

using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
 public class RecodeOptionsPathes
 {
     public string TempPath { get; set; }
     public string BurnLogFilePath { get; set; }
     public string OutputPath { get; set; }
     public string SubtitlePath { get; set; }

     public RecodeOptionsPathes()
     {
         // Path.GetTempPath ends in a directory separator, so appending the name gives a subfolder
         // of the user's temp folder.
         TempPath = Path.GetTempPath() + "Ellemex Recode";
         // Burn logs default to the user's Personal (Documents) folder.
         BurnLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
         OutputPath = DefaultPaths.UserOutputPath();
         SubtitlePath = "";
     }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                XmlDoc.CreateStringAttribute("TempPath", TempPath), 
                                XmlDoc.CreateStringAttribute("BurnLogFilePath", BurnLogFilePath), 
                                XmlDoc.CreateStringAttribute("OutputPath", OutputPath), 
                                XmlDoc.CreateStringAttribute("SubtitlePath", SubtitlePath));
        }

        /// <summary>
        /// A null element keeps all four paths; each read passes the current path as the fallback.
        /// </summary>
        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                TempPath = xmlElement.GetAttribute("TempPath", TempPath);
                BurnLogFilePath = xmlElement.GetAttribute("BurnLogFilePath", BurnLogFilePath);
                OutputPath = xmlElement.GetAttribute("OutputPath", OutputPath);
                SubtitlePath = xmlElement.GetAttribute("SubtitlePath", SubtitlePath);
            }
        }
    }
}
