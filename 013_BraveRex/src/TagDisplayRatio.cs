/*
 * Lazily builds a map from tag name to an integer ratio out of an XML resource embedded in the
 * executing assembly, and caches the map in a static field. Every element child of the first
 * "tags" element becomes one entry, keyed by its name attribute, with its inner text parsed as an
 * int.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Resources;
using System.Reflection;
using BraveRex.Resources;
using System.Xml;

namespace BraveRex
{
    /// <summary>
    /// Tag display ratios, parsed once from the embedded resource "BraveRex.displayRatio.xml".
    /// </summary>
    public class TagDisplayRatio
    {
        private static Dictionary<string, int> displayRatio = null;

        /// <summary>
        /// dictionary for tags to display
        /// </summary>
        public static Dictionary<string, int> DisplayRatio
        {
            get
            {
                // Once the dictionary has been built, later calls return it without reparsing.
                if (displayRatio != null)
                {
                    return displayRatio;
                }
                // If the resource is not found, the getter returns null and tries again on the
                // next call.
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BraveRex.displayRatio.xml");
                if (stream != null)
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(stream);
                        displayRatio = new Dictionary<string, int>();
                        // A document with no "tags" element fails on this line, as does a child
                        // element with no name attribute on the line below; both cases end in the
                        // catch.
                        foreach (var tagNode in doc.GetElementsByTagName("tags")[0].ChildNodes)
                        {
                            var tagElement = tagNode as XmlElement;
                            if (tagElement != null)
                            {
                                var name = tagElement.Attributes["name"].InnerText;
                                var ratio = 0;
                                // Text that does not parse as an int is skipped. A repeated name
                                // keeps the last value: two children named "a" holding 5 and then
                                // 7 give a → 7.
                                if (Int32.TryParse(tagElement.InnerText, out ratio))
                                {
                                    displayRatio[name] = ratio;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The error is traced and swallowed. The dictionary created before the
                        // loop keeps whatever entries were added before the failure, and it stays
                        // cached in that state.
                        MHStackTrace.Instance.TraceMessage(e.Message);
                    }
                }
                return displayRatio;
            }
        }
    }
}
