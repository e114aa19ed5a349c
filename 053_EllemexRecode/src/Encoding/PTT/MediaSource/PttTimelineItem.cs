using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT.MediaSource
{
    /// <summary>
    /// An item of a timeline (montage) source.
    /// </summary>
    public class PttTimelineItem : PttItem
    {
        public PttTimelineItem(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, string name)
            : base(configurator, parent, previous)
        {
            Name = name;
        }
    }
}
