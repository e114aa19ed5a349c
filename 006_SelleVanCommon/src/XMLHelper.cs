/*
 * Builds, saves, loads and reads small XML documents held in one XmlDocument field. Writing goes
 * CreateXMLFile, then WriteXMLCount, then Save; reading goes Load, then ReadContent or
 * ReadItemValue. The create, count, save and load methods trace their exceptions through NVTrace
 * instead of throwing them. The readers return an empty list or null when there is nothing to
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SelleVan.Common
{
	/// <summary>
	/// Name and text pair; ReadContent fills Name with the element name, Folder or File.
	/// </summary>
	public class XMLNode
    {
		public string Name;
		public string Value;

		public XMLNode()
        {
		}
	}
	public class XMLFileHelper
    {
		private XmlDocument xmlDocument;

		private XmlElement xmlFilesNode;

		/// <summary>
		/// Set only by CreateXMLFile, which WriteXMLCount needs to have run first.
		/// </summary>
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
			catch(Exception exception)
            {
				NVTrace.ExceptionOutput(exception);
			}
		}

		/// <summary>
		/// Each call appends another Files element, so calling twice leaves two.
		/// </summary>
		public void WriteXMLCount(int count)
        {
			try
            {
				if (xmlDocument != null && xmlRoot != null)
                {
					xmlFilesNode = xmlDocument.CreateElement("Files");
					xmlFilesNode.SetAttribute("count", count.ToString());
					xmlRoot.AppendChild(xmlFilesNode);
				}
			}
			catch(Exception exception)
            {
				NVTrace.ExceptionOutput(exception);
			}
		}

		public void Save(string file)
        {
			try
            {
				// The document is written to a temporary file first, so a failed save leaves the
				// old file in place.
				string tempFile = file + ".tmp";
				// With xmlDocument still null this throws, and the exception is traced like any
				// other.
				xmlDocument.Save(tempFile);
				if (File.Exists(file))
                {
					// Replace swaps the temp file in over the existing one; a null backup name
					// keeps no copy.
					File.Replace(tempFile, file, null);
				}
				else
				{
					File.Move(tempFile, file);
				}
			}
			catch(Exception exception)
            {
				NVTrace.ExceptionOutput(exception);
			}
		}

		public void Load(string filePath)
        {
			try
            {
				xmlDocument = new XmlDocument();
				// No resolver, so external DTDs and entities referenced by the file are not
				// fetched.
				xmlDocument.XmlResolver = null;
				// If loading fails, xmlDocument is left as the new empty document, so the readers
				// find no Root and return empty results.
				xmlDocument.Load(filePath);
			}
			catch(Exception exception)
            {
				NVTrace.ExceptionOutput(exception);
			}
		}

		public List<XMLNode> ReadContent()
        {
			List<XMLNode> lists = new List<XMLNode>();
			if (xmlDocument != null)
            {
				// XPath names are case-sensitive: only a top-level element named exactly Root
				// matches.
				XmlNode rootNode = xmlDocument.SelectSingleNode("Root");
				if (rootNode == null)
                {
					return lists;
				}
				XmlNode foldersNode = rootNode.SelectSingleNode("Folders");
				if (foldersNode != null)
                {
                    foreach (var child in foldersNode.SelectNodes("Folder"))
                    {
                        XmlNode folderNode = child as XmlNode;
                        if (folderNode != null)
                        {
                            string name = folderNode.Name;
                            string innerText = folderNode.InnerText;
                            lists.Add(new XMLNode()
                            {
                                Name = name,
                                Value = innerText
                            });
                        }
                    }
				}
				XmlNode filesNode = rootNode.SelectSingleNode("Files");
				if (filesNode != null)
                {
                    foreach (var child in filesNode.SelectNodes("File"))
                    {
                        XmlNode fileNode = child as XmlNode;
                        if (fileNode != null)
                        {
                            string names = fileNode.Name;
                            string str = fileNode.InnerText;
                            lists.Add(new XMLNode()
                            {
                                Name = names,
                                Value = str
                            });
                        }
                    }
				}
			}
			return lists;
		}

		public string ReadItemValue(string name)
        {
			if (xmlDocument != null)
            {
				XmlNode rootNode = xmlDocument.SelectSingleNode("Root");
				if (rootNode == null)
                {
					return null;
				}
				// name is an XPath expression relative to Root, such as Item or Group/Item.
				XmlNode itemNode = rootNode.SelectSingleNode(name);
				if (itemNode != null)
                {
					string str = itemNode.InnerText;
					char[] chrArray = new char[]
					{
						'\r',
						'\t'
					};
					// Only carriage returns and tabs are trimmed: CR LF TAB abc TAB becomes LF TAB
					// abc, since the line feed stops TrimStart.
					str = str.TrimStart(chrArray);
					str = str.TrimEnd(chrArray);
					return str;
				}
			}
			return null;
		}
	}
}
