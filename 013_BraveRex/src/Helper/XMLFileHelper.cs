/*
 * Builds and reads XML files and loads the tag tree. To write a file, call CreateXMLFile, then
 * WriteXMLCount, then WriteTag once per file, then Save. Each write step quietly does nothing
 * unless the fields set by the earlier steps exist. For reading, Load replaces the document, and
 * ReadContent and ReadItemValue look under a top-level Root element. GetAllTags builds AITagBase
 * objects from an embedded resource through the recursive GetTags. Most methods trace errors
 * instead of throwing; Load, ReadContent and ReadItemValue let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace BraveRex.helper
{
    /// <summary>
    /// Holds one element's name and inner text, as returned by ReadContent.
    /// </summary>
    public class XMLNode
    {
        public string Name;
        public string Value;
    }
    class XMLFileHelper
    {
        /// <summary>
        /// xmlDocument is set by CreateXMLFile or Load. xmlRoot is set only by CreateXMLFile, and
        /// xmlFilesNode only by WriteXMLCount. Later calls on the same instance depend on these
        /// fields.
        /// </summary>
        private XmlDocument xmlDocument;
        private XmlElement xmlFilesNode;
        private XmlElement xmlRoot;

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
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }
        public void WriteXMLCount(int count)
        {
            try
            {
                if (xmlDocument != null && xmlRoot != null)
                {
                    // Each call adds a new Files element and points xmlFilesNode at it, so later
                    // WriteTag calls fill the newest one. The count attribute is not checked
                    // against the number of File elements written.
                    xmlFilesNode = xmlDocument.CreateElement("Files");
                    xmlFilesNode.SetAttribute("count", XmlConvert.ToString(count));
                    xmlRoot.AppendChild(xmlFilesNode);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }
        /// <summary>
        /// Writes one File element with a path attribute and up to three tag children, in Item1 to
        /// Item3 order, skipping null items. For example, (A, null, C) produces two tag elements.
        /// If tags is null, the exception is traced and nothing is added.
        /// </summary>
        public void WriteTag(string file, Tuple<Tag, Tag, Tag> tags)
        {
            try
            {
                if (xmlDocument != null && xmlFilesNode != null)
                {
                    XmlElement fileItem = xmlDocument.CreateElement("File");
                    fileItem.SetAttribute("path", file);
                    if (tags.Item1 != null)
                    {
                        XmlElement firstTag = xmlDocument.CreateElement("tag");
                        firstTag.SetAttribute("Name", tags.Item1.Name);
                        // The inner text is the ToString result of the tag's Match value.
                        firstTag.InnerText = tags.Item1.Match.ToString();
                        fileItem.AppendChild(firstTag);
                    }
                    if (tags.Item2 != null)
                    {
                        XmlElement secondTag = xmlDocument.CreateElement("tag");
                        secondTag.SetAttribute("Name", tags.Item2.Name);
                        secondTag.InnerText = tags.Item2.Match.ToString();
                        fileItem.AppendChild(secondTag);
                    }
                    if (tags.Item3 != null)
                    {
                        XmlElement thirdTag = xmlDocument.CreateElement("tag");
                        thirdTag.SetAttribute("Name", tags.Item3.Name);
                        thirdTag.InnerText = tags.Item3.Match.ToString();
                        fileItem.AppendChild(thirdTag);
                    }
                    // The File element is appended only after all of its tags are built, so a
                    // failure partway through leaves no partial entry in the document.
                    xmlFilesNode.AppendChild(fileItem);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }
        /// <summary>
        /// Any existing file at the path is replaced once the new content is written, so a failed
        /// save leaves it in place. Errors, including a null document, are traced rather than thrown.
        /// </summary>
        public void Save(string file)
        {
            try
            {
                string tempFile = file + ".tmp";
                xmlDocument.Save(tempFile);
                if (File.Exists(file))
                {
                    // The target is deleted first because File.Move throws when the destination
                    // already exists.
                    File.Delete(file);
                }
                File.Move(tempFile, file);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }

        }
        public void Load(string filePath)
        {
            xmlDocument = new XmlDocument();
            // With no resolver, references to external DTDs or entities in the file are not
            // fetched. Load and parse errors reach the caller.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(filePath);
        }
        /// <summary>
        /// Returns Folder entries first, then File entries. Each item's Name is the element name,
        /// literally "Folder" or "File", and its Value is the element's inner text. The list is
        /// empty when no document is loaded or the document element is not named Root.
        /// </summary>
        public List<XMLNode> ReadContent()
        {
            List<XMLNode> items = new List<XMLNode>();
            if (xmlDocument != null)
            {
                XmlNode node = xmlDocument.SelectSingleNode("Root");
                if (node == null)
                {
                    return items;
                }
                XmlNode foldersNode = node.SelectSingleNode("Folders");
                if (foldersNode != null)
                {
                    XmlNodeList folderNodeList = foldersNode.SelectNodes("Folder");
                    foreach (var folderItem in folderNodeList)
                    {
                        XmlNode folderNode = folderItem as XmlNode;
                        if (folderNode != null)
                        {
                            string name = folderNode.Name;
                            string value = folderNode.InnerText;
                            items.Add(new XMLNode { Name = name, Value = value });
                        }
                    }
                }
                XmlNode filesNode = node.SelectSingleNode("Files");
                if (filesNode != null)
                {
                    XmlNodeList nodeList = filesNode.SelectNodes("File");
                    foreach (var item in nodeList)
                    {
                        XmlNode n = item as XmlNode;
                        if (n != null)
                        {
                            string name = n.Name;
                            string value = n.InnerText;
                            items.Add(new XMLNode { Name = name, Value = value });
                        }
                    }
                }
            }
            return items;
        }
        public string ReadItemValue(string name)
        {
            if (xmlDocument != null)
            {
                XmlNode node = xmlDocument.SelectSingleNode("Root");
                if (node == null)
                {
                    return null;
                }
                // The name is used as an XPath relative to Root, and only the first match is read.
                XmlNode itemNode = node.SelectSingleNode(name);
                if (itemNode != null)
                {
                    string value = itemNode.InnerText;
                    char[] charsTotrim = { '\r', '\t' };
                    // Only carriage returns and tabs are trimmed, never spaces or line feeds. For
                    // example, "\r\n\tabc\t\r" becomes "\n\tabc" because trimming from the start
                    // stops at the line feed.
                    value = value.TrimStart(charsTotrim);
                    value = value.TrimEnd(charsTotrim);
                    return value;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds one entry to the caller's list for each child element of the first Tags element in
        /// the embedded resource BraveRex.Tags.xml. If the resource is missing, nothing is added.
        /// If no Tags element exists, the exception is traced, and entries added before any failure
        /// stay in the list.
        /// </summary>
        public void GetAllTags(List<AITagBase> allTags)
        {
            Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BraveRex.Tags.xml");
            if (xmlStream != null)
            {
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(xmlStream);
                    XmlNodeList tags = xmldoc.GetElementsByTagName("Tags");
                    foreach (var item in tags[0].ChildNodes)
                    {
                        XmlElement element = item as XmlElement;
                        if (element != null)
                        {
                            AITagBase aiTag = GetTags(element);
                            // GetTags returns null on failure, so a null entry can be added here.
                            allTags.Add(aiTag);
                        }
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.TraceMessage(e.Message);
                }
            }
        }
        public AITagBase GetTags(XmlElement element)
        {
            try
            {
                if (element != null)
                {
                    XmlNodeList childNodeList = element.ChildNodes;
                    AITagBase tag;
                    ParentAITag collectionTag = null;
                    // A plain AITag is made only when the element has no child nodes of any kind
                    // and its Level is not "1". Level-1 elements always become ParentAITag, even
                    // when empty. A missing Level, Name or String attribute throws, is traced, and
                    // returns null.
                    if (childNodeList.Count == 0 && element.Attributes["Level"].Value != "1")
                    {
                        tag = new AITag();
                    }
                    else
                    {
                        collectionTag = new ParentAITag();
                        tag = collectionTag;
                    }
                    string name = element.Attributes["Name"].Value;
                    if (element.Attributes["String"].Value.StartsWith("Application"))
                    {
                        tag.Name = name;
                        // This builds the resource key from the name. For example, Name "Street
                        // Art" gives "IDS_TAGS_STREET ART", then "IDS_TAGS_STREET_ART". When the
                        // lookup is empty, DisplayName falls back to the plain name.
                        string key = "IDS_TAGS_" + name.ToUpper();
                        key = key.Replace(" ", "_");
                        tag.DisplayName = Resources.StringLoader.LoadString(key);
                        if (string.IsNullOrEmpty(tag.DisplayName))
                        {
                            tag.DisplayName = name;
                        }
                    }
                    else
                    {
                        // Tags whose String attribute does not start with "Application" get only a
                        // Name; their DisplayName is left unset.
                        tag.Name = name;
                    }
                    string level = element.Attributes["Level"].Value;
                    if (!ThumbnailManage.IsNullOrEmpty(level))
                    {
                        // Int32.Parse throws on non-numeric text, which sends the whole element to
                        // the catch and returns null.
                        tag.Level = Int32.Parse(level);
                    }
                    if (collectionTag != null)
                    {
                        foreach (var item in childNodeList)
                        {
                            if (item != null)
                            {
                                XmlElement elem = item as XmlElement;
                                if (elem != null)
                                {
                                    // Each child is parsed in its own call, so a failing child is
                                    // traced inside that call and added as null while its siblings
                                    // still load.
                                    AITagBase childTag = GetTags(elem);
                                    collectionTag.ItemsCollection.Add(childTag);
                                }
                            }
                        }
                    }
                    return tag;
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
            return null;
        }
    }
}
