using System;
using SelleVan.AssetsManager;

namespace SelleVan.Editing
{
    /// <summary>
    /// Result of a wave request
    /// </summary>
    public sealed class WaveformResult
    {
        private WaveformRequestUnit _waveformRequestUnit;

        /// <summary>
        /// Gets the request unit of this result.
        /// </summary>
        /// <value>The request unit.</value>
        public WaveformRequestUnit WaveformRequestUnit
        {
            get
            {
                return _waveformRequestUnit;
            }

            internal set
            {
                // A result cannot have its request set to null.
                if (value == null) throw new ArgumentNullException("value");
                _waveformRequestUnit = value;
            }
        }

        /// <summary>
        /// Gets the start of the sample value.
        /// </summary>
        /// <value>The start sample.</value>
        public Int32 StartSample
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the end of the sample value.
        /// </summary>
        /// <value>The end sample.</value>
        public Int32 EndSample
        {
            get;
            internal set;
        }


        /// <summary>
        /// Gets the entire sample values.
        /// </summary>
        /// <value>The sample values.</value>
        public WaveRange[] EntireSampleValues
        {
            get;
            internal set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WaveformResult"/> class.
        /// </summary>
        public WaveformResult(WaveformRequestUnit waveformRequestUnit, int startSample, int endSample, WaveRange[] sampleValues)
        {
            if (waveformRequestUnit == null)
                throw new ArgumentNullException("waveformRequestUnit");

            WaveformRequestUnit = waveformRequestUnit;
            StartSample = startSample;
            EndSample = endSample;
            EntireSampleValues = sampleValues;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaveformResult"/> class.
        /// </summary>
        public WaveformResult()
        {
        }
    }
}
