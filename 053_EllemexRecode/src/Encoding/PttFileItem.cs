using System;
using System.Collections.Generic;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// An item of a file source; it keeps the file's stream metadata.
    /// </summary>
    public class PttFileItem : PttItem
    {
        public PttFileItem(IPropertyContainer metadata, INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, string name)
            : base(configurator, parent, previous)
        {
            Metadata = metadata;
            Name = name;
            // The item's place in the source by the names it was built with, the same each time
            // the file is read.
            UniqueId = parent == null ? name : parent.UniqueId + "/" + name;
            if (metadata != null)
            {
                Duration = GetDuration(metadata);
                string type = metadata.GetString(PropertyKeyFactory.Create(PredefinedPropertyKey.ObjectMetadataStreamType));
                StreamType = type == null ? null : type.ToLowerInvariant();
            }
        }

        public IPropertyContainer Metadata { get; private set; }

        /// <summary>
        /// The items below this one, depth first.
        /// </summary>
        public IEnumerable<IItem> Descendants()
        {
            return ItemExtensions.Descendants(this);
        }

        /// <summary>
        /// The duration in milliseconds (the metadata holds it in 100 ns units); 0 when unknown.
        /// </summary>
        public static long GetDuration(IPropertyContainer metadata)
        {
            if (metadata == null)
            {
                return 0;
            }
            return (long)(metadata.GetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.Duration)) / TimeSpan.TicksPerMillisecond);
        }
    }
}
