/*
 * Grabs still frames at two positions of a media file and shows them as a pair of images. A
 * request seeks to the left position; the next presented frame is copied, then the player seeks to
 * the right position, and the following frame completes the pair. Requests that arrive during a
 * grab replace a single waiting pair, which starts once the current pair is shown.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SelleVan.Common
{
    public class TwinGrabberPlayer:GrabberPlayer
    {
        /// <summary>
        /// Kept apart from the base load flag: set after the base class handles MediaOpened, and
        /// cleared on close and Uninit.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// At most one of these is set during a grab: left while waiting for the first frame, right
        /// while waiting for the second.
        /// </summary>
        private bool _isGettingLeft;
        private bool _isGettingRight;


        //用于获抓帧用的参数
        private KeyValuePair<long, long> _currentPosition;
        /// <summary>
        /// Only the latest request is kept: calls for (1000, 2000) and then (3000, 4000) during a
        /// grab leave only the second pair to be grabbed next.
        /// </summary>
        private KeyValuePair<long, long> _waitingPosition;

        private Image _leftImage;
        private BitmapSource _leftBitmapSouce;
        private Image _rightImage;
        private BitmapSource _rightBitmapSouce;

        public UIElement LeftImage
        {
            get
            {
                return _leftImage;
            }
        }

        public UIElement RightImage
        {
            get
            {
                return _rightImage;
            }
        }

        public TwinGrabberPlayer()
        {
            _leftImage = new Image();
            _leftImage.RenderTransformOrigin = new Point(0.5, 0.5);
            // Each image is flipped vertically about its centre with ScaleTransform(1, -1),
            // applied during layout.
            _leftImage.LayoutTransform = new ScaleTransform(1, -1);
            _rightImage = new Image();
            _rightImage.RenderTransformOrigin = new Point(0.5, 0.5);
            _rightImage.LayoutTransform = new ScaleTransform(1, -1);
        }

        public void GrabberTwin(long left,long right)
        {
            _waitingPosition = new KeyValuePair<long, long>(left, right);

            // A request starts at once only when the media is loaded and no grab is running;
            // otherwise it waits.
            if (_isLoaded&&(!_isGettingLeft && !_isGettingRight))
            {
                _currentPosition = _waitingPosition;
                Seek(_currentPosition.Key);
                _isGettingLeft = true;
            }
        }

        protected override void Uninit()
        {
            base.Uninit();
            _isLoaded = false;
            _isGettingLeft = false;
            _isGettingRight = false;
            _leftBitmapSouce = null;
            _leftImage.Source = null;
            _rightBitmapSouce = null;
            _rightImage.Source = null;
        }


        protected override void OnPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            base.OnPlaybackEvent(sender, e);
            if (e.Event == PlaybackEvent.MediaOpened)
            {
                // On open, a waiting request starts only if its left position is above 0.
                if (_waitingPosition.Key > 0)
                {
                    _currentPosition = _waitingPosition;
                    Seek(_currentPosition.Key);
                    _isGettingLeft = true;
                }
                _isLoaded = true;
            }
            if (e.Event == PlaybackEvent.ImageUpdated)
            {
                try
                {
                    // The base class's _bitmapSouce holds the frame just presented; GetAsFrozen
                    // stores a frozen copy, so the next seek does not change the grabbed frame.
                    if (_bitmapSouce != null)
                    {
                        var arg = (PresentImageArgs)e.Data;
                        if (_isGettingLeft)
                        {
                            _leftBitmapSouce = _bitmapSouce.GetAsFrozen() as BitmapSource;
                            _isGettingLeft = false;
                            Seek(_currentPosition.Value);
                            _isGettingRight = true;
                        }
                        else if (_isGettingRight)
                        {
                            _rightBitmapSouce = _bitmapSouce.GetAsFrozen() as BitmapSource;
                            // Both Image sources are set together only after the right frame
                            // arrives, so the displayed pair changes as one; errors while grabbing
                            // are ignored.
                            _leftImage.Source = _leftBitmapSouce;
                            _rightImage.Source = _rightBitmapSouce;
                            _isGettingRight = false;
                            // Both positions are compared, so any new request is grabbed next.
                            if (_currentPosition.Key != _waitingPosition.Key || _currentPosition.Value != _waitingPosition.Value)
                            {
                                _currentPosition = _waitingPosition;
                                Seek(_currentPosition.Key);
                                _isGettingLeft = true;
                            }
                        }

                    }
                }
                catch { }
            }
            else if (e.Event == PlaybackEvent.MediaClosed)
            {
                // Closing clears the same state as Uninit, so no grab continues against a closed
                // file.
                _isLoaded = false;
                _isGettingLeft = false;
                _isGettingRight = false;
                _leftBitmapSouce = null;
                _leftImage.Source = null;
                _rightBitmapSouce = null;
                _rightImage.Source = null;
            }
        }
    }
}
