using System;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The path of a file that the metadata store keeps on a fixed disk for a property of a media
    /// object (a thumbnail): the path and the key of the property it holds.
    /// </summary>
    public class FixedDiskMediaPath : MediaPath
    {
        private readonly IPropertyKey propertyKey;

        public FixedDiskMediaPath(string fileName, IPropertyKey propertyKey)
            : base(fileName, false)
        {
            this.propertyKey = propertyKey;
        }

        public IPropertyKey PropertyKey
        {
            get { return propertyKey; }
        }
    }
}
