/*
 * Plain mutable records describing a video, audio or image stream, each with a field-by-field copy
 * constructor and a one-line ToString for display or logging. A copy shares the source's
 * VMDStreamFormat instance instead of cloning it; VMDStreamFormat offers no way to change its
 * value after creation, so both copies keep reporting the same format.
 */
using System;

namespace SelleVan.Common
{
    public sealed class VideoFormat
    {
        public Int32 Width;
        public Int32 Height;
        public VMDStreamFormat StreamFormat;
        public AspectRatio AspectRatio;
        public FrameRate FrameRate;
        public FrameStruct FrameStruct;
        //
        // Summary:
        // Real frame rate.
        public Double RealFrameRate;
        public Int64 Bitrate;
        public Double Rotation;
        public SampleFormat SampleFormat;
        public Int32 BitDepth;

        /// <summary>
        /// Prints only the stream format, size, aspect ratio, frame rate and frame structure;
        /// RealFrameRate, Bitrate, Rotation, SampleFormat and BitDepth are left out. A null
        /// StreamFormat prints as the word null, so a 1920 by 1080 record with no format starts
        /// "null 1920x1080" followed by the other three values.
        /// </summary>
        public override String ToString()
        {
            return String.Format("{0} {1}x{2} {3} {4} {5}",
                (null == this.StreamFormat) ? "null": this.StreamFormat.DisplayString,
                this.Width,
                this.Height,
                this.AspectRatio.ToString(),
                this.FrameRate.ToString(),
                this.FrameStruct.ToString()) ;
        }

        /// <summary>
        /// Copies all eleven fields from the source; a null source throws ArgumentNullException
        /// naming the parameter, instead of failing later with a NullReferenceException on the
        /// first field read.
        /// </summary>
        public VideoFormat(VideoFormat videoFormat)
        {
            if (null == videoFormat)
            {
                throw new ArgumentNullException("videoFormat");
            }
            this.Width = videoFormat.Width;
            this.Height = videoFormat.Height;
            this.StreamFormat = videoFormat.StreamFormat;
            this.AspectRatio = videoFormat.AspectRatio;
            this.FrameRate = videoFormat.FrameRate;
            this.FrameStruct = videoFormat.FrameStruct;
            this.RealFrameRate = videoFormat.RealFrameRate;
            this.Bitrate = videoFormat.Bitrate;
            this.SampleFormat = videoFormat.SampleFormat;
            this.Rotation = videoFormat.Rotation;
            this.BitDepth = videoFormat.BitDepth;
        }

        /// <summary>
        /// Leaves every field at its default, with zero sizes and a null StreamFormat, which
        /// ToString prints as "null".
        /// </summary>
        public VideoFormat()
        {
        }

    

    }

    public sealed class AudioFormat
    {
        public Int32 BitsPerSample;
        public Int32 SamplesPerSec;
        public VMDStreamFormat StreamFormat;
        public AudioChannel Channel;
        public Int64 Bitrate;
     

        public override String ToString()
        {
            // Fields appear in the order format, channel, bitrate, bits per sample, sample rate;
            // for example, BitsPerSample 16 and SamplesPerSec 48000 end the string with "16
            // 48000".
            return String.Format("{0} {1} {2} {3} {4}",
                (null == this.StreamFormat) ? "null" : this.StreamFormat.DisplayString,
                this.Channel.ToString(),
                this.Bitrate,
                this.BitsPerSample.ToString(),
                this.SamplesPerSec.ToString());
        }

        //
        // Summary:
        // Clones one AudioFormat object through memberwise copy
        public AudioFormat(AudioFormat audioFormat)
        {
            // A null source throws ArgumentNullException; otherwise all five fields are copied and
            // StreamFormat is shared.
            if (null == audioFormat)
            {
                throw new ArgumentNullException("audioFormat");
            }
            this.BitsPerSample = audioFormat.BitsPerSample;
            this.SamplesPerSec = audioFormat.SamplesPerSec;
            this.StreamFormat = audioFormat.StreamFormat;
            this.Channel = audioFormat.Channel;
            this.Bitrate = audioFormat.Bitrate;
        }

        public AudioFormat()
        {
        }

      

    }

    public sealed class ImageFormat
    {
        //
        // Summary:
        // Image width.
        public Int32 Width;
        //
        // Summary:
        // Image height.
        public Int32 Height;
        //
        // Summary:
        // Color depth.
        public Int32 ColorDepth;
        //
        // Summary:
        // Stream format.
        public VMDStreamFormat StreamFormat;
        //
        // Summary:
        // Orientation. This is used to indicate the rotation count of a clockwise-rotating image.
        public Int32 Orientation;


        public override String ToString()
        {
            // Orientation is printed as its raw integer count, not as an angle.
            return String.Format("{0} {1}x{2} {3} {4}",
                (null == this.StreamFormat) ? "null" : this.StreamFormat.DisplayString,
                this.Width,
                this.Height,
                this.ColorDepth,
                this.Orientation);
        }

        /// <summary>
        /// Orientation is not a parameter, so it stays 0 here, and ToString ends with "0".
        /// </summary>
        public ImageFormat(Int32 width, Int32 height, Int32 colorDepth, VMDStreamFormat format)
        {
            this.Width = width;
            this.Height = height;
            this.ColorDepth = colorDepth;
            this.StreamFormat = format;
        }

        /// <summary>
        /// Copies all five fields, including Orientation; a null source throws
        /// ArgumentNullException.
        /// </summary>
        public ImageFormat(ImageFormat imageFormat)
        {
            if (null == imageFormat)
            {
                throw new ArgumentNullException("imageFormat");
            }
            this.Width = imageFormat.Width;
            this.Height = imageFormat.Height;
            this.ColorDepth = imageFormat.ColorDepth;
            this.StreamFormat = imageFormat.StreamFormat;
            this.Orientation = imageFormat.Orientation;
        }

        public ImageFormat()
        {
        }

 

    }
}
