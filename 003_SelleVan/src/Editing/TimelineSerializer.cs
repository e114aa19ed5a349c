using System.Security;
using System.Xml.Serialization;

using SelleVan.Editing.Serialization;
using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// The class for timeline serializer
    /// </summary>
    internal class TimelineSerializer
    {
        /// <summary>
        /// The constructor does no work.
        /// </summary>
        public TimelineSerializer()
                {
            
        }
    }
}
