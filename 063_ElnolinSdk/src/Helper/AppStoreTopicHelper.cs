namespace Elnolin.Sdk.Helper
{
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Xml.Linq;
    using Ellemex.License;

    /// <summary>
    /// The data that the store's home page is posted: an <c>EllemexAppStore</c> document (the tags of
    /// <see cref="EllemexAppStoreTags"/>, each value in a <c>value</c> attribute) that names the topic
    /// and its generation, the language and country, the application and the serial numbers of the
    /// licence, followed by the caller's XML snippet.
    /// </summary>
    public static class AppStoreTopicHelper
    {
        private const string SchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        private const string SchemaFile = "EllemexAppStore.xsd";

        /// <summary>
        /// The document in UTF-8. <paramref name="xmlSnip"/> is a fragment (elements, or empty)
        /// that is added to the root as it is.
        /// </summary>
        public static byte[] GetPostDataOfTopicId(WebLinkId topicId, int generationId, string country, string xmlSnip)
        {
            XNamespace xs = SchemaInstanceNamespace;
            var entryAssembly = Assembly.GetEntryAssembly();
            var root = new XElement(
                EllemexAppStoreTags.EllemexAppStore,
                new XAttribute(XNamespace.Xmlns + EllemexAppStoreTags.XmlNamespace, SchemaInstanceNamespace),
                new XAttribute(xs + EllemexAppStoreTags.SchemaLocation, SchemaFile),
                Tag(EllemexAppStoreTags.TopicId, (int)topicId),
                Tag(EllemexAppStoreTags.TopicGenerationId, generationId),
                Tag(EllemexAppStoreTags.Language, CultureInfo.CurrentUICulture.Name),
                Tag(EllemexAppStoreTags.Country, country ?? string.Empty),
                new XElement(
                    EllemexAppStoreTags.Application,
                    Tag(EllemexAppStoreTags.ApplicationId, (int)SolutionExplorerHelper.CurrentAppId),
                    Tag(EllemexAppStoreTags.VersionInformation, entryAssembly == null ? string.Empty : entryAssembly.GetName().Version.ToString())),
                new XElement(
                    EllemexAppStoreTags.SerialNumberInformationList,
                    LicenseHelper.AbstractSerialNumbers.Where(serial => serial != null).Select(serial => new XElement(
                        EllemexAppStoreTags.SerialNumberInformation,
                        Tag(EllemexAppStoreTags.GenerationId, (int)serial.GetGeneration()),
                        Tag(EllemexAppStoreTags.ProductId, (int)serial.GetProduct()),
                        Tag(EllemexAppStoreTags.ProductGroup, (int)serial.GetProductGroup()),
                        Tag(EllemexAppStoreTags.OemId, serial.GetOEM())))));

            if (!string.IsNullOrEmpty(xmlSnip))
            {
                root.Add(XElement.Parse("<snip>" + xmlSnip + "</snip>").Nodes());
            }

            var document = new XDocument(new XDeclaration("1.0", "utf-8", null), root);
            return Encoding.UTF8.GetBytes(document.Declaration + document.ToString(SaveOptions.DisableFormatting));
        }

        private static XElement Tag(string name, object value)
        {
            return new XElement(name, new XAttribute(EllemexAppStoreTags.Value, System.Convert.ToString(value, CultureInfo.InvariantCulture)));
        }
    }
}
