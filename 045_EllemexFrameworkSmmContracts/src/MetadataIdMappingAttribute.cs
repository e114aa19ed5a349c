/*
 * Field attribute, allowed once per field, that links an enum key such as an ExtendedPropertyKey
 * member to a legacy metadata id string. It also records an ExtractionLevel, which is Fast unless
 * given.
 */
using System;

namespace Ellemex.Framework.SmmContracts
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MetadataIdMappingAttribute : Attribute
    {
        public MetadataIdMappingAttribute(string legacyId, ExtractionLevel extractionLevel = ExtractionLevel.Fast)
        {
            this.LegacyId = legacyId;
            this.ExtractionLevel = extractionLevel;
        }

        public string LegacyId { get; private set; }
        public ExtractionLevel ExtractionLevel { get; private set; }
    }
}
