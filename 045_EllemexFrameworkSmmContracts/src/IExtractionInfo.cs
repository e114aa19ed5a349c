using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// How an object's metadata was extracted: from which file version, whether the extraction
    /// failed for good (poisoned), and where each property came from.
    /// </summary>
    public interface IExtractionInfo
    {
        bool IsPoisoned { get; set; }

        DateTime FileModificationTime { get; set; }

        void SetPropertySourceType(IPropertyKey key, PropertySource source);
    }
}
