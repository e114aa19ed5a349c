using System;
using Ellemex.Framework.SmmContracts;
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
        }

        public IPropertyContainer Metadata { get; private set; }
    }
}
