/*
 * Wraps an XElement tree and reads or writes values by slash-separated element paths resolved in
 * the tree's default namespace. The tree comes from the XElement constructor or from a file, and a
 * failed file load leaves Xml null, which IsLoaded reports. GetElement's path walk underlies the
 * value and element readers and SetValue, and Save writes the tree as tab-indented UTF-8. The
 * static helpers return null for attributes to leave out, which XElement construction skips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SelleVan.Common
{
	public class XmlDoc
    {
        public XElement Xml { get; set; }
        public XNamespace Namespace { get; set; }
        
        public bool IsLoaded { get { return (Xml != null); } }

        public XmlDoc()
        {
            // Namespace stays null here until a caller sets it.
            Xml = null;
        }

        public XmlDoc(XElement xElement)
        {
            Xml = xElement;
            Namespace = (xElement != null) ? xElement.GetDefaultNamespace() : XNamespace.None;
        }

        public XmlDoc(string path)
        {
            LoadFromFile(path);
        }

		protected bool LoadFromFile(string path)
        {
			try
            {
                Xml = XElement.Load(path, LoadOptions.PreserveWhitespace);
				if( Xml != null )
                {
                    Namespace = Xml.GetDefaultNamespace() ?? string.Empty;
                }
			}
			catch(Exception)
            {
				// Any failure, including a missing file or malformed XML, leaves the document
				// unloaded; Namespace keeps its previous value.
				Xml = null;
			}
            return IsLoaded;
		}

		public XElement GetElement(string path, XElement root)
        {
            // Each segment moves one level down to the first child with that name: Video/Width
            // finds the first Video under root, then the first Width under it.
            foreach(string s in path.Split('/'))
            {
                root = root.Element(Namespace + s);
                if( root == null)
                {
                    return null;
                }
            }
            return root;
		}

        public XElement GetElement(string path)
        {
            return GetElement(path, Xml);
        }

        public IEnumerable<XElement> GetElements(string path)
        {
            XElement element = GetElement(path, Xml);
            if (element != null)
            {
                // Yields every direct child, whatever its name or namespace; the lookup runs only
                // when enumeration starts.
                foreach (XElement e in element.Elements())
                {
                    yield return e;
                }
            }
        }

        public IEnumerable<XElement> GetElements(string path, string elementName)
        {
            XElement element = GetElement(path, Xml);
            if (element != null)
            {
                foreach (XElement e in element.Elements(Namespace + elementName))
                {
                    yield return e;
                }
            }
        }

		public string GetValue(string path, XElement root)
        {
			XElement element = GetElement(path, root);
            return (element != null) ? element.Value : null;
		}

		public bool SetValue(string path, string value)
        {
			// Null or empty values are refused, so this cannot clear an element.
			if (string.IsNullOrEmpty(value))
            {
				return false;
			}
			XElement element = GetElement(path);
            // Returns true only when the text actually changes; a missing element or an equal
            // value gives false.
            if(element != null && element.Value != value )
            {
                element.Value = value;
                return true;
            }
			return false;
		}

		public string GetValue(string path)
        {
			XElement element = GetElement(path);
            return (element != null) ? element.Value : null;
		}

		public void Save(string fullPath, bool writeBOM = false)
        {
			// Too little free space by this check ends the save silently, leaving any existing
			// file as it was.
			if (NativeMethods.GetHardDiskFreeSpace(fullPath) < 5.0)
            {
				return;
			}
			XmlWriterSettings xmlWritersettings = new XmlWriterSettings();
			xmlWritersettings.Encoding = new UTF8Encoding(writeBOM, false);
			xmlWritersettings.Indent = true;
			xmlWritersettings.IndentChars = "\t";
			string fileDirPath = Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrEmpty(fileDirPath))
            {
                if (!Directory.Exists(fileDirPath))
                {
                    try
                    {
                        Directory.CreateDirectory(fileDirPath);
                    }
                    catch(Exception)
                    {
                        // If the folder cannot be created the save is dropped without an error.
                        return;
                    }
                }
            }
            XmlWriter xmlWriter = XmlWriter.Create(fullPath, xmlWritersettings);
			Xml.Save(xmlWriter);
			xmlWriter.Close();
		}

        public static XAttribute CreateAttribute(string name, object attribute, object defaultValue = null)
        {
            // Boxed values compare by type and value: 0 against default 0 gives null, but 0
            // against 0L does not.
            if( object.Equals(attribute, defaultValue) )
            {
                return null;
            }
            return new XAttribute(name, attribute);
        }

        public static XAttribute CreateStringAttribute(string name, string attribute)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return null;
            }
            return new XAttribute(name, attribute);
        }
    }
}
