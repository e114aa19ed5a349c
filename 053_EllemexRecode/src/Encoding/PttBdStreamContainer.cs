using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A Blu-ray item that holds streams (title, angle).
    /// </summary>
    public class PttBdStreamContainer : PttDvdStreamContainer
    {
        public PttBdStreamContainer(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, int internalIndex)
            : base(configurator, parent, previous)
        {
            InternalIndex = internalIndex;
        }

        /// <summary>
        /// The number of the title (or angle) on the disc, as the Blu-ray engine counts them.
        /// </summary>
        public int InternalIndex { get; private set; }
    }
}
