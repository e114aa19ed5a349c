/*
 * Exposes a DVD item's children split by stream kind, so a title or angle offers its video, audio
 * and subtitle streams as three separate sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;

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

        public IEnumerable<IVideoStream> VideoStreams
        {
            // OfType keeps only the children that implement the interface. It is evaluated again
            // on each enumeration, so the result always follows the current Children.
            get { return Children.OfType<IVideoStream>(); }
        }

        public IEnumerable<IAudioStream> AudioStreams
        {
            get { return Children.OfType<IAudioStream>(); }
        }

        public IEnumerable<ISubtitleStream> SubtitleStreams
        {
            get { return Children.OfType<ISubtitleStream>(); }
        }
    }
}
