/*
 * Drives XMLFileHelper by reflection through create, count, tag and save. It then loads the
 * written file with XmlDocument to check the photo path attribute.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace BraveRex.Tests
{
    /// <summary>The scene tag result that the tagger writes for the media manager (XMLFileHelper).</summary>
    public class TagResultTests
    {
        [Fact]
        public void APathWithAnAmpersandIsReadBackUnchanged()
        {
            // The helper type is looked up by name in the assembly that defines Tag. Passing true
            // makes the lookup throw if the type is missing instead of returning null.
            Type helperType = typeof(Tag).Assembly.GetType("BraveRex.helper.XMLFileHelper", true);
            object helper = Activator.CreateInstance(helperType);
            string photo = @"C:\Photos\Tom & Jerry\beach.jpg";
            string file = Path.Combine(TestJpeg.NewFolder(), "ImageSceneTagResult.xml");

            // The calls follow the helper's order of use: create the document, write the count,
            // add one tagged file, then save.
            helperType.GetMethod("CreateXMLFile").Invoke(helper, null);
            helperType.GetMethod("WriteXMLCount").Invoke(helper, new object[] { 0 });
            helperType.GetMethod("WriteTag").Invoke(helper, new object[] { photo, new Tuple<Tag, Tag, Tag>(new Tag { Name = "Beach", Match = 90 }, null, null) });
            helperType.GetMethod("Save").Invoke(helper, new object[] { file });

            var result = new XmlDocument();
            result.Load(file);
            // For the path to compare equal, the ampersand must be escaped on write and unescaped
            // on load.
            Assert.Equal(photo, ((XmlElement)result.SelectSingleNode("root/Files/File")).GetAttribute("path"));
        }
    }
}
