using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// An image that shows one picture (<see cref="UriSource"/>, scaled with high quality) or
    /// cycles through frames (<see cref="SourceUris"/>): the first frame for two seconds, each next
    /// one for 50 ms, then from the start again. The frames run while the image is loaded.
    /// </summary>
    public class AnimatedImage : Image
    {
        private static readonly TimeSpan FirstFrameTime = TimeSpan.FromSeconds(2);
        private static readonly TimeSpan NextFrameTime = TimeSpan.FromMilliseconds(50);

        private readonly DispatcherTimer timer;
        private IList<ImageSource> frames = new List<ImageSource>();
        private int frameIndex;

        public AnimatedImage()
        {
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            timer = new DispatcherTimer(DispatcherPriority.Render, Dispatcher);
            timer.Tick += (sender, e) => ShowFrame(frameIndex + 1);
            Loaded += (sender, e) => Start();
            Unloaded += (sender, e) => timer.Stop();
        }

        public Uri UriSource
        {
            get { return Source is BitmapImage ? ((BitmapImage)Source).UriSource : null; }
            set
            {
                timer.Stop();
                frames = new List<ImageSource>();
                Source = value == null ? null : new BitmapImage(value);
            }
        }

        public IEnumerable<Uri> SourceUris
        {
            get { return frames.OfType<BitmapImage>().Select(frame => frame.UriSource).ToList(); }
            set
            {
                timer.Stop();
                frames = value == null ? new List<ImageSource>() : value.Select(uri => (ImageSource)new BitmapImage(uri)).ToList();
                ShowFrame(0);
                if (IsLoaded)
                {
                    Start();
                }
            }
        }

        private void Start()
        {
            if (frames.Count > 1)
            {
                ShowFrame(0);
                timer.Start();
            }
        }

        private void ShowFrame(int index)
        {
            if (frames.Count == 0)
            {
                return;
            }

            frameIndex = index % frames.Count;
            Source = frames[frameIndex];
            timer.Interval = frameIndex == 0 ? FirstFrameTime : NextFrameTime;
        }
    }
}
