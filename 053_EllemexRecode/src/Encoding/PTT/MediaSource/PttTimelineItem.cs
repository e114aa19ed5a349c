using System;
using Ellemex.Recode.Encoding.PTT;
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

        /// <summary>
        /// Applies the encoder's profile to this item; without an encoder or a profile the item
        /// keeps its own.
        /// </summary>
        public void SetEncoderProfile(PttEncoder encoder)
        {
            if (encoder != null && encoder.Profile != null)
            {
                SetProfile(encoder.Profile);
            }
        }
    }
}
