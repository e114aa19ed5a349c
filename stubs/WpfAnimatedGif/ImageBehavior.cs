// Stand-in for WpfAnimatedGif.ImageBehavior (WpfAnimatedGif library, not served by a registry): attached
// properties that play an animated GIF in an Image.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    /// <summary>
    /// Setting AnimatedSource on an Image decodes the GIF's frames (from the bitmap's stream or URI)
    /// and animates the Image's Source through them, each frame shown for its delay; AutoStart says
    /// whether it starts at once, RepeatBehavior how often it runs. A source that is not a
    /// multi-frame GIF is shown as it is.
    /// </summary>
    public static class ImageBehavior
    {
        private static readonly TimeSpan DefaultFrameDelay = TimeSpan.FromMilliseconds(100);

        public static readonly DependencyProperty AnimatedSourceProperty =
            DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
                new PropertyMetadata(null, OnAnimationSettingChanged));

        public static readonly DependencyProperty AutoStartProperty =
            DependencyProperty.RegisterAttached("AutoStart", typeof(bool), typeof(ImageBehavior), new PropertyMetadata(true));

        public static readonly DependencyProperty RepeatBehaviorProperty =
            DependencyProperty.RegisterAttached("RepeatBehavior", typeof(RepeatBehavior), typeof(ImageBehavior),
                new PropertyMetadata(default(RepeatBehavior), OnAnimationSettingChanged));

        private static readonly DependencyProperty AnimationControllerProperty =
            DependencyProperty.RegisterAttached("AnimationController", typeof(ImageAnimationController), typeof(ImageBehavior), new PropertyMetadata(null));

        public static ImageSource GetAnimatedSource(Image image)
        {
            return (ImageSource)image.GetValue(AnimatedSourceProperty);
        }

        public static void SetAnimatedSource(Image image, ImageSource value)
        {
            image.SetValue(AnimatedSourceProperty, value);
        }

        public static bool GetAutoStart(Image image)
        {
            return (bool)image.GetValue(AutoStartProperty);
        }

        public static void SetAutoStart(Image image, bool value)
        {
            image.SetValue(AutoStartProperty, value);
        }

        public static RepeatBehavior GetRepeatBehavior(Image image)
        {
            return (RepeatBehavior)image.GetValue(RepeatBehaviorProperty);
        }

        public static void SetRepeatBehavior(Image image, RepeatBehavior value)
        {
            image.SetValue(RepeatBehaviorProperty, value);
        }

        /// <summary>
        /// The controller of the animation running in the image, or null when none runs.
        /// </summary>
        public static ImageAnimationController GetAnimationController(Image image)
        {
            return (ImageAnimationController)image.GetValue(AnimationControllerProperty);
        }

        private static void OnAnimationSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Image image = d as Image;
            if (image == null)
                return;

            ImageAnimationController old = GetAnimationController(image);
            if (old != null)
            {
                old.Dispose();
                image.ClearValue(AnimationControllerProperty);
            }

            ImageSource source = GetAnimatedSource(image);
            List<KeyValuePair<BitmapSource, TimeSpan>> frames = source == null ? null : DecodeFrames(source as BitmapSource);
            if (frames == null || frames.Count < 2)
            {
                image.Source = source;
                return;
            }

            ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames();
            TimeSpan time = TimeSpan.Zero;
            foreach (KeyValuePair<BitmapSource, TimeSpan> frame in frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame.Key, KeyTime.FromTimeSpan(time)));
                time += frame.Value;
            }
            animation.Duration = time;
            RepeatBehavior repeat = GetRepeatBehavior(image);
            // A default RepeatBehavior means loop forever in this stub; WpfAnimatedGif instead
            // uses the loop count stored in the GIF.
            animation.RepeatBehavior = repeat == default(RepeatBehavior) ? RepeatBehavior.Forever : repeat;

            image.Source = frames[0].Key;
            ImageAnimationController controller = new ImageAnimationController(image, animation, GetAutoStart(image));
            image.SetValue(AnimationControllerProperty, controller);
        }

        private static List<KeyValuePair<BitmapSource, TimeSpan>> DecodeFrames(BitmapSource source)
        {
            BitmapImage bitmap = source as BitmapImage;
            if (bitmap == null)
                return null;

            BitmapDecoder decoder;
            try
            {
                if (bitmap.StreamSource != null)
                {
                    Stream stream = bitmap.StreamSource;
                    if (stream.CanSeek)
                        stream.Position = 0;
                    decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                }
                else if (bitmap.UriSource != null)
                {
                    Uri uri = bitmap.UriSource.IsAbsoluteUri ? bitmap.UriSource : new Uri(bitmap.BaseUri, bitmap.UriSource);
                    decoder = BitmapDecoder.Create(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                }
                else
                {
                    return null;
                }
            }
            catch (NotSupportedException)
            {
                return null;
            }

            if (!(decoder is GifBitmapDecoder))
                return null;

            List<KeyValuePair<BitmapSource, TimeSpan>> frames = new List<KeyValuePair<BitmapSource, TimeSpan>>();
            foreach (BitmapFrame frame in decoder.Frames)
            {
                // Each decoded frame is shown as it stands; WpfAnimatedGif draws every frame onto
                // a full-size image at its offset and applies the previous frame's disposal
                // method, so GIFs whose frames cover only part of the image look different here.
                frames.Add(new KeyValuePair<BitmapSource, TimeSpan>(frame, GetFrameDelay(frame)));
            }
            return frames;
        }

        /// <summary>
        /// The frame's delay from its graphic control extension (hundredths of a second), else 100 ms.
        /// </summary>
        private static TimeSpan GetFrameDelay(BitmapFrame frame)
        {
            BitmapMetadata metadata = frame.Metadata as BitmapMetadata;
            if (metadata != null && metadata.ContainsQuery("/grctlext/Delay"))
            {
                object value = metadata.GetQuery("/grctlext/Delay");
                if (value is ushort && (ushort)value > 0)
                    return TimeSpan.FromMilliseconds((ushort)value * 10);
            }
            return DefaultFrameDelay;
        }
    }
}
