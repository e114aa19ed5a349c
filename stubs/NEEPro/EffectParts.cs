// Stand-in for the settings interfaces of the engine's effect objects (COM): clip-art image, mask, text, URL, and the tracker and region a video effect follows. It keeps what is set and returns it.
using System.Collections.Generic;

namespace NEEPro
{
    public class EffectParts : IClipArt, IMaskedEffect, ITextEffect, IUrlSetter, IVideoEffect, IROISelector, IMouseCursor, IPreviewControl
    {
        private string imagePath = string.Empty;
        private string text = string.Empty;
        private string font = string.Empty;
        private IVOSTracker maskTracker;
        private IMotionTracker tracker;
        private readonly Dictionary<uint, string> urls = new Dictionary<uint, string>();

        public uint ImageWidth { get; private set; }

        public uint ImageHeight { get; private set; }

        public uint SourceWidth { get; private set; }

        public uint SourceHeight { get; private set; }

        public string GetImagePath() { return imagePath; }

        public void SetImagePath(string path) { imagePath = path ?? string.Empty; }

        public void SetImageSize(uint width, uint height)
        {
            ImageWidth = width;
            ImageHeight = height;
        }

        public string MaskImage { get; set; }

        public bool ApplyToBackground { get; set; }

        public int GetTrackerID()
        {
            return maskTracker == null ? -1 : maskTracker.GetID();
        }

        public void SetTracker(IVOSTracker tracker)
        {
            maskTracker = tracker;
        }

        public TLTextEngineParams Params { get; set; }

        public string GetText() { return text; }

        public void SetText(string value) { text = value ?? string.Empty; }

        public string GetFont() { return font; }

        public void SetFont(string fontFamily) { font = fontFamily ?? string.Empty; }

        public void SetAutoWrap(bool autoWrap) { }

        // No text is laid out here (there is no text renderer), so there is no character layout to hand back.
        public System.IntPtr GetCharacterLayout(ref int dataSize, ref int count)
        {
            dataSize = 0;
            count = 0;
            return System.IntPtr.Zero;
        }

        public void SetUrl(uint index, string url, bool isText)
        {
            urls[index] = url;
            if (isText)
            {
                text = url;
            }
        }

        public IMotionTracker GetTracker() { return tracker; }

        public void SetTracker(IMotionTracker value) { tracker = value; }

        public void SetSourceSize(uint width, uint height)
        {
            SourceWidth = width;
            SourceHeight = height;
        }

        public IROISelector GetROISelector() { return this; }

        // The area the effect covers: the tracked box it follows, else its region of interest.
        public TLRect GetEffectScope() { return tracker != null ? tracker.ROI : Value; }

        public TLRect Value { get; set; }

        public BorderType BorderType { get; set; }

        public byte[] MouseRecordInfo { get; private set; }

        public void SetMouseRecordInfo(byte[] recordInfo) { MouseRecordInfo = recordInfo; }

        // Nothing is rendered, so no zoom is applied: the whole frame, in source pixels, is shown.
        public TLRect GetDisplayArea(uint width, uint height, double timePoint)
        {
            return new TLRect { x = 0, y = 0, width = width, height = height };
        }
    }
}
