using System;
using System.IO;
using System.Windows;
using System.Xml;

namespace CalmeVan
{
    /// <summary>
    /// Stores a XML node name and value.
    /// </summary>
    public class XMLNode
    {
        public string Name;
        public string Value;
    }

    /// <summary>
    /// This class is used to reading and writing the XML file which store some information by Ellemex PhotoSnap.
    /// </summary>
    class XMLFileHelper
    {
        private XmlDocument xmlDocument;
        private XmlElement xmlFilesNode;
        private XmlElement xmlRoot;

        /// <summary>
        /// Create an XML file and populate will root node.
        /// </summary>
        public void CreateXMLFile()
        {
            try
            {
                this.xmlDocument = new XmlDocument();
                this.xmlDocument.AppendChild(this.xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));//这个是xml的声明，不用管它
                this.xmlRoot = this.xmlDocument.CreateElement("root");//创建一个"根"结点
                this.xmlRoot.SetAttribute("version", "1");//给这个"根"结点增加一个属性
                this.xmlDocument.AppendChild(this.xmlRoot);//把结点追加到xml中去
            }
            catch (Exception ex)
            {
                // trace error
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Write the file count.
        /// </summary>
        /// <param name="count">Count of total files.</param>
        public void WriteXMLCount(int count)
        {
            try
            {
                if (xmlDocument != null && xmlRoot != null)
                {
                    this.xmlFilesNode = this.xmlDocument.CreateElement("Files");
                    this.xmlFilesNode.SetAttribute("count", XmlConvert.ToString(count));
                    this.xmlRoot.AppendChild(this.xmlFilesNode);
                }
            }
            catch (Exception ex)
            {
                // trace error.
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        public void Save(string file)
        {
            try
            {
                string tempFile = file + ".tmp";
                this.xmlDocument.Save(tempFile);
                if (File.Exists(file))
                {
                    // The old file is deleted only after the new content has been written,
                    // so a failed save leaves it in place.
                    File.Delete(file);
                }
                File.Move(tempFile, file);
            }
            catch (Exception ex)
            {
                // trace error
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Load an XML file.
        /// </summary>
        /// <param name="filePath">Full file path.</param>
        public void Load(string filePath)
        {
            this.xmlDocument = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while loading.
            this.xmlDocument.XmlResolver = null;
            this.xmlDocument.Load(filePath);
        }

        public string ReadItemValue(string name)
        {
            if (xmlDocument != null)
            {
                XmlNode root = this.xmlDocument.SelectSingleNode("Root");
                if (root == null) return null;

                XmlNode item = root.SelectSingleNode(name);
                if (item != null)
                {
                    string value = item.InnerText;
                    // Only tabs and carriage returns are trimmed; spaces and line feeds around the
                    // value are kept.
                    char[] charsToTrim = { '\r', '\t' };
                    // Remove wrapping characters
                    value = value.TrimStart(charsToTrim);
                    value = value.TrimEnd(charsToTrim);

                    return value;
                }
            }

            return null;
        }
    }
}
