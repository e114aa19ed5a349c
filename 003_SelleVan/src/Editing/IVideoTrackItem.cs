/*
 * Pairs each frame property of a video track item with a Load method that takes a pixel width and
 * height. Serial frames sit in an ObservableCollection, so bound views are told of each change,
 * and FrameType numbers the three frame kinds, with None at 0.
 */
using System.Collections.ObjectModel;
using SelleVan.Assets.Interface;

namespace SelleVan.Editing
{
    public interface IVideoTrackItem
    {
        FrameSource FirstFrame { get; }
        FrameSource LastFrame { get; }
        ObservableCollection<FrameSource> SerialFrames { get; }

        void LoadFirstFrame(int width, int height);
        void LoadLastFrame(int width, int height);
        void LoadSerialFrames(int width, int height, long start, long span, int count);
    }

    internal enum FrameType
    {
        None = 0,
        FirstFrame = 1,
        LastFrame = 2,
        SerialFrames = 3,
    }

    internal delegate void FrameRetrievedEventHandler(object sender, FrameRetrievedEventArgs e);
}
