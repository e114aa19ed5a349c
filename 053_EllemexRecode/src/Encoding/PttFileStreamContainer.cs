using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A title of a file source: the item that holds the file's streams.
    /// </summary>
    public class PttFileStreamContainer : PttFileItem, IStreamContainer
    {
        public PttFileStreamContainer(IPropertyContainer metadata, INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, string name)
            : base(metadata, configurator, parent, previous, name)
        {
        }

        /// <summary>
        /// The metadata of the stream this title was made from.
        /// </summary>
        public IPropertyContainer StreamMetaData
        {
            get { return Metadata; }
        }

        public IEnumerable<IVideoStream> VideoStreams
        {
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
