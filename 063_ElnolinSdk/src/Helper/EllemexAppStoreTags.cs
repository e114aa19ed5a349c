/*
 * Holds the element and attribute names of one XML document as constants. The class has no access
 * modifier, so it is internal to its assembly. Most names are short fixed codes, but the first
 * constant and Application take their text from nameof, so each equals its own field name.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Tags from the EllemexAppStore.xml file.
    /// </summary>
    static class EllemexAppStoreTags
    {
        /// <summary>
        /// nameof gives the text "EllemexAppStore", so renaming the constant also changes the XML
        /// tag it matches.
        /// </summary>
        public const string EllemexAppStore = nameof(EllemexAppStore);
        public const string TopicId = "TO";
        public const string TopicGenerationId = "TO_GEN_ID";
        public const string Language = "LA";
        public const string Country = "CT";
        public const string Uuid = "UUID";

        public const string Application = nameof(Application);
        public const string ApplicationId = "AI";
        public const string VersionInformation = "VI";

        public const string SerialNumberInformationList = "SN_Infos";
        public const string SerialNumberInformation = "SN_Info";
        public const string GenerationId = "GEN_ID";
        public const string ProductId = "PI";
        public const string ProductGroup = "PG";
        public const string RuntimeNumber = "RN";
        public const string RemainingDaysOfTrial = "RD";
        public const string Installed = "INST";
        public const string OemId = "OE";

        /// <summary>
        /// xs is the usual prefix for the XML Schema namespace, and noNamespaceSchemaLocation is
        /// the schema-instance attribute that names a schema for elements without a namespace.
        /// </summary>
        public const string XmlNamespace = "xs";
        public const string SchemaLocation = "noNamespaceSchemaLocation";
        public const string Value = "value";
    }
}
