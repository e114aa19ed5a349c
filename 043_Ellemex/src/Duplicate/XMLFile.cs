/*
 * Builds, saves and reads small XML documents held in one XmlDocument field. Writing goes
 * CreateXMLFile, then WriteXMLCount, then Save. Reading goes Load, then ReadContent or
 * ReadItemValue, and both readers look for a document element named "Root".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ellemex.DuplicateManager;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Name holds the element's tag name ("Folder" or "File" when filled by ReadContent), and Value
    /// holds its inner text.
    /// </summary>
    public class XMLNode
    {
        public String Name;
        public String Value;
    }

    class XMLFileHelper
    {
        private XmlDocument xmlDocument;
        private XmlElement xmlFilesNode;
        private XmlElement xmlRoot;

        /// <summary>
        /// Replaces any earlier document with one holding an XML declaration and a root element
        /// with version="1". Errors are traced and not thrown.
        /// </summary>
        public void CreateXMLFile()
        {
            try
            {
                xmlDocument = new XmlDocument();
                xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));
                xmlRoot = xmlDocument.CreateElement("root");
                xmlRoot.SetAttribute("version", "1");
                xmlDocument.AppendChild(xmlRoot);
            }
            catch (Exception err)
            {
                MHStackTrace.Instance.TraceMessage(err.Message);
            }
        }

        /// <summary>
        /// Does nothing unless CreateXMLFile ran first, and each call appends another Files
        /// element. Example: a count of 42 gives &lt;Files count="42"/&gt;.
        /// </summary>
        public void WriteXMLCount(int count)
        {
            try
            {
                if (xmlDocument == null || xmlRoot == null)
                    return;
                xmlFilesNode = xmlDocument.CreateElement("Files");
                xmlFilesNode.SetAttribute("count", XmlConvert.ToString(count));
                xmlRoot.AppendChild(xmlFilesNode);
            }
            catch (Exception err)
            {
                MHStackTrace.Instance.TraceMessage(err.Message);
            }
        }

        /// <summary>
        /// Writes to a temporary file first and deletes any existing file only after that, so a
        /// failed save leaves it in place. Failures, including having no document, are traced and
        /// not thrown.
        /// </summary>
        public void Save(string file)
        {
            try
            {
                // An existing file with this .tmp name is overwritten by the save.
                string tempFile = file + ".tmp";
                xmlDocument.Save(tempFile);
                if (File.Exists(file))
                    File.Delete(file);
                File.Move(tempFile, file);
            }
            catch(Exception err)
            {
                MHStackTrace.Instance.TraceMessage(err.Message);
            }
        }

        /// <summary>
        /// The new document is assigned before loading, so when Load throws (missing or malformed
        /// file) the exception propagates and the field holds an empty document, for which both
        /// readers return nothing.
        /// </summary>
        public void Load(string filePath)
        {
            xmlDocument = new XmlDocument();
            xmlDocument.Load(filePath);
        }

        /// <summary>
        /// Returns the Folder entries before the File entries, each group in document order. Only
        /// Root/Folders/Folder and Root/Files/File children are read, and the list is empty when
        /// there is no document or no Root.
        /// </summary>
        public List<XMLNode> ReadContent()
        {
            List<XMLNode> nodes = new List<XMLNode>();
            if (xmlDocument == null)
                return nodes;
            // Relative to the document node, this matches only a document element named exactly
            // "Root", since XPath names are case-sensitive.
            XmlNode root = xmlDocument.SelectSingleNode("Root"); //Get root node
            if (root == null)
                return nodes;
            XmlNode folderNode = root.SelectSingleNode("Folders");
            if (folderNode != null)
            {
                foreach (var t in folderNode.SelectNodes("Folder"))
                {
                    var tmpNode = t as XmlNode;
                    if (tmpNode != null)
                    {
                        string name = tmpNode.Name;
                        string fileName = tmpNode.InnerText;
                        nodes.Add(new XMLNode()
                        {
                            Name = name,
                            Value = fileName
                        });
                    }
                }
            }
            XmlNode fileNode = root.SelectSingleNode("Files");
            if (fileNode != null)
            {
                foreach (var t in fileNode.SelectNodes("File"))
                {
                    var tmpNode = t as XmlNode;
                    if (tmpNode != null)
                    {
                        string name = tmpNode.Name;
                        string fileName = tmpNode.InnerText;
                        nodes.Add(new XMLNode()
                        {
                            Name = name,
                            Value = fileName
                        });
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// The name is an XPath evaluated relative to Root, so a path like "A/B" works, and the
        /// first match's text is returned. Only carriage returns and tabs are trimmed, not spaces
        /// or line feeds, so "\r\tC:\x\t" becomes "C:\x". The result is null when there is no
        /// document, no Root, or no match.
        /// </summary>
        public string ReadItemValue(string name)
        {
            if (xmlDocument != null)
            {
                XmlNode root = xmlDocument.SelectSingleNode("Root");
                if (root == null)
                    return null;
                XmlNode itemNode = root.SelectSingleNode(name);
                if (itemNode != null)
                {
                    var content = itemNode.InnerText;
                    var chars = new[]{'\r','\t'};
                    content = content.TrimStart(chars);
                    content = content.TrimEnd(chars);
                    return content;
                }
            }
            return null;
        }
    }
}
