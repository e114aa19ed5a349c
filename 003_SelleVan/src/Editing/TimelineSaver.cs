using System.Diagnostics;
using System.Security;
using System.Xml.Serialization;

using SelleVan.Editing.Serialization;
using SelleVan.Common;
using SelleVan.Assets.Interface;
using SelleVan.Editing.Extensions;

using AudioTrack = SelleVan.Editing.AudioTrack;
using ThreadState = System.Threading.ThreadState;
using VideoTrack = SelleVan.Editing.VideoTrack;
using System.CodeDom;

namespace SelleVan.Editing
{
    /// <summary>
    /// The serializer to serialize the timeline
    /// </summary>
    public class TimelineSaver
    {
        /// <summary>
        /// The constructor does no work.
        /// </summary>
        public TimelineSaver()
                {
            
        }
    }
}
