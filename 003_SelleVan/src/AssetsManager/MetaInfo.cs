/*
 * Reads the MetaInfo block of an effect pack: author, name, GUID, pack id, an ordered list of
 * categories and an optional localization file. ReadXml dispatches on element names as it walks
 * the nodes. Categories read after a LocalizationFile are translated through a localizer built
 * from that file, while earlier ones are kept as written. GetLocalizeString offers translation to
 * callers outside a single read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;

namespace SelleVan.AssetsManager
{
    public sealed class MetaInfo : IXmlDeserializeble, IXmlNodeTree
    {
        public IXmlNodeTree Parent
        {
            get;
            set;
        }
        public string Author
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Guid
        {
            get;
            set;
        }

        public string LocalizationFile
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null when the document has no Category element; otherwise it holds the categories
        /// in document order, localized where possible.
        /// </summary>
        public IList<string> Categories
        {
            get;
            set;
        }

        public int PackId
        {
            get;
            set;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The first Read steps past the current node. After that, every node up to the
            // reader's end is visited, not only those inside MetaInfo, so the reader passed in
            // decides how much is consumed.
            if (reader != null && reader.Read())
            {
                // Clearing the per-instance localizer makes each read start untranslated, even on
                // an instance reused for a second pack.
                _packLocalizer = null;
                while (!reader.EOF)
                {
                    if (System.Xml.XmlNodeType.Element == reader.NodeType)
                    {
                        switch (reader.Name)
                        {
                            case "Author":
                                {
                                    // ReadElementContentAsString moves past the element, so these
                                    // cases need no extra Read.
                                    Author = reader.ReadElementContentAsString();
                                }
                                break;
                            case "Name":
                                {
                                    Name = reader.ReadElementContentAsString();
                                }
                                break;
                            case "GUID":
                                {
                                    Guid = reader.ReadElementContentAsString();
                                }
                                break;
                            case "LocalizationFile":
                                {
                                    // The file name is resolved against the directory of the
                                    // document being read, so loc.xml in a pack at C:\P\pack.xml
                                    // gives C:\P\loc.xml.
                                    LocalizationFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(reader.BaseURI).LocalPath), reader.ReadElementContentAsString());
                                    // The localizer is static, so GetLocalizeString uses the most
                                    // recently read LocalizationFile.
                                    _localizer = new NlotLocalizer();
                                    _localizer.LocalizationFile = LocalizationFile;
                                    _packLocalizer = _localizer;
                                }
                                break;
                            case "PackID":
                                {
                                    // Parsed with the invariant culture; text that is not an
                                    // integer throws FormatException out of ReadXml.
                                    PackId = int.Parse(reader.ReadElementContentAsString(),
                                                       System.Globalization.CultureInfo.InvariantCulture);
                                }
                                break;
                            case "Category":
                                {
                                    // Only a LocalizationFile read earlier in this pack localizes
                                    // the category; otherwise the text is kept as it is.
                                    string categoryText = reader.ReadElementContentAsString();
                                    string localizedCategory = _packLocalizer != null ? _packLocalizer.GetLocalText(categoryText) : categoryText;

                                    if (Categories == null)
                                    {
                                        Categories = new List<string>();
                                    }

                                    Categories.Add(localizedCategory);
                                }
                                break;
                            default:
                                // Unknown elements are entered rather than skipped, so their child
                                // elements are examined too. A nested element with a handled name
                                // is read as if it were at the top level.
                                reader.Read();
                                break;
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
        }

        private static NlotLocalizer _localizer;

        private NlotLocalizer _packLocalizer;

        /// <summary>
        /// Requires that some MetaInfo has already read a LocalizationFile; before that the static
        /// localizer is null.
        /// </summary>
        public static string GetLocalizeString(string input)
        {
            return _localizer.GetLocalText(input);
        }
    }
}
