using System;
using System.Collections.Generic;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// How an object's metadata was extracted: from which file version, whether it failed for good,
    /// and where each property came from.
    /// </summary>
    public class ExtractionInfo : IExtractionInfo
    {
        private readonly Dictionary<IPropertyKey, PropertySource> sourceTypes = new Dictionary<IPropertyKey, PropertySource>();

        public bool IsPoisoned { get; set; }

        public DateTime FileModificationTime { get; set; }

        /// <summary>
        /// The source of each property whose source was set.
        /// </summary>
        public IDictionary<IPropertyKey, PropertySource> SourceTypes
        {
            get { return sourceTypes; }
        }

        public void SetPropertySourceType(IPropertyKey key, PropertySource source)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            sourceTypes[key] = source;
        }
    }
}
