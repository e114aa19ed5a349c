using Elnolin.ViewModels;
using System;
using System.ComponentModel;

namespace Elnolin.Helper
{
    /// <summary>
    /// Defines the rip, rip and burn, rip and sync event parameter
    /// </summary>
    public class RippingParameterEventArgs : EventArgs
    {
        /// <summary>
        /// Target output format. Refer to <see cref="RippingFileFormat"/>
        /// </summary>
        public RippingFileFormat TargetType { get; set; }

        /// <summary>
        /// Output file location
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Disc metadata (Album)
        /// </summary>
        public CDMetadataViewModel Metadata { get; set; }

        /// <summary>
        /// Output encoding bitrate (in lossy compression). Available options: 128, 192
        /// </summary>
        public int Bitrate { get; set; }

        /// <summary>
        /// Output encoding quality (in lossless compression)
        /// </summary>
        public double Quality { get; set; }
        
        /// <summary>
        /// Output compression level. Available options: 5, 8
        /// </summary>
        public double CompressionLevel { get; set; }

        /// <summary>
        /// Output audio channel
        /// </summary>
        public int Channels { get; set; }

        /// <summary>
        /// Output sample rate. Available options: 44.1 KHz, 48 KHz, 96 KHz
        /// </summary>
        public int SampleRate { get; set; }

        /// <summary>
        /// Specify whether ripping engine should be used.
        /// </summary>
        public bool HighSpeed { get; set; }
    }

    /// <summary>
    /// Defines a ripping property change with its old and new value
    /// </summary>
    public class RippingPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Carries both the previous and the new value, so a handler can react to the transition
        /// without having kept its own copy of the old state. The property name goes to the base
        /// PropertyChangedEventArgs, so existing PropertyChanged handlers can filter on it as
        /// usual.
        /// </summary>
        public RippingPropertyChangedEventArgs(string propertyName, Uri source, object oldValue, object newValue)
            : base(propertyName)
        {
            // The values are stored as given; null is accepted for either, so handlers must allow
            // for a property that had no value or was cleared.
            OldValue = oldValue;
            NewValue = newValue;
            // Source has a private setter, so it is fixed here and cannot be changed later.
            // OldValue and NewValue stay publicly settable.
            Source = source;
        }

        /// <summary>
        /// Source of the change
        /// </summary>
        public Uri Source { get; private set; }

        /// <summary>
        /// Value before the change
        /// </summary>
        public object OldValue { get; set; }

        /// <summary>
        /// Value after the change
        /// </summary>
        public object NewValue { get; set; }
    }
}
