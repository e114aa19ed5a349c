using System;
using Ellemex.Framework.Wpf;
using Ellemex.Recode.Properties;
using RenderingTargetType = Ellemex.Recode.Helper.RenderingTargetType;
using System.Windows;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Plain property bag for media player setup. No values are validated here.
    /// </summary>
    public sealed class MediaPlayerSetupEventArgs : System.EventArgs
    {
        /// <summary>
        /// The window handle to media player video output.
        /// </summary>
        public IntPtr TargetWindow
        {
            get;
            set;
        }

        /// <summary>
        /// The display area within TargetWindow (if TargetWindow is not 0).
        /// </summary>
        public Size DisplayArea
        {
            get;
            set;
        }

        /// <summary>
        /// Separate from TargetWindow; both handles are carried independently.
        /// </summary>
        public IntPtr WindowHandle { get; set; }

        public RenderingTargetType TargetType { get; set; }

        /// <summary>
        /// Source and SourceType are set independently; nothing here keeps them consistent.
        /// </summary>
        public Uri Source { get; set; }

        public string SourceType { get; set; }

        /// <summary>
        /// Gets or sets the start position.
        /// </summary>
        /// <value>The start position.</value>
        public TimeSpan StartPosition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is paused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is paused; otherwise, <c>false</c>.
        /// </value>
        public bool IsPaused { get; set; }

        /// <summary>
        /// Gets or sets the rendering mode.
        /// </summary>
        /// <value>The rendering mode.</value>
        public string RenderingMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dynamic range control.
        /// </summary>
        /// <value>The dynamic range control.</value>
        public string DynamicRangeControl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the compression level.
        /// </summary>
        /// <value>The compression level.</value>
        public int CompressionLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the audio output mode.
        /// </summary>
        /// <value>The audio output mode.</value>
        public AudioOutputMode AudioOutputMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is audio post processing disabled].
        /// </summary>
        /// <value><c>true</c> if [is audio post processing disabled]; otherwise, <c>false</c>.</value>
        public bool IsAudioPostProcessingDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the video renderer.
        /// </summary>
        /// <value>The video renderer.</value>
        public string VideoRenderer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hardware acceleration].
        /// </summary>
        /// <value><c>true</c> if [hardware acceleration]; otherwise, <c>false</c>.</value>
        public bool HardwareAcceleration
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [mute].
        /// </summary>
        /// <value><c>true</c> if [mute]; otherwise, <c>false</c>.</value>
        public bool Mute
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>The volume.</value>
        public double Volume
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the default audio track.
        /// </summary>
        /// <value>The name of the default audio track.</value>
        public string DefaultAudioTrackName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the video rotation.
        /// </summary>
        public int VideoRotation
        {
            get;
            set;
        }

        public bool IsHighDefUpscaleEnabled
        {
            get;
            set;
        }

        public bool IsFrameRateOptimizationEnabled
        {
            get;
            set;
        }

        public bool IsAutoColorEnabled
        {
            get;
            set;
        }

        public bool IsEnableSmartGPUEffect
        {
            get;
            set;
        }
    }
}
