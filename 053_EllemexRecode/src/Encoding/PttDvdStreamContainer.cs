using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A DVD item that holds streams (title, angle, AVCHD title).
    /// </summary>
    public class PttDvdStreamContainer : PttDvdItem
    {
        public PttDvdStreamContainer(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous)
            : base(configurator, parent, previous)
        {
        }
    }
}
