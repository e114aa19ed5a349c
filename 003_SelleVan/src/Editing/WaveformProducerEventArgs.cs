using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// wave form producer event 's data
    /// </summary>
    public sealed class WaveformProducerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the waveform producer event.
        /// </summary>
        /// <value>The waveform producer event.</value>
        public WaveformProducerEvent WaveformProducerEvent
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the user data.
        /// </summary>
        /// <value>The user data.</value>
        public object UserData
        {
            get;
            internal set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WaveformProducerEventArgs"/> class.
        /// </summary>
        public WaveformProducerEventArgs(WaveformProducerEvent waveformProducerEvent, Object userData)
        {
            WaveformProducerEvent = waveformProducerEvent;
            UserData = userData;
        }
    }
}
