// Stand-in for CaptureScreenLib's DynamicOptionsBuilder: collects live audio option changes and hands
// them to the recorder's options on Apply. The keyboard and overlay settings have nothing to draw on
// (no frame is captured), so they are dropped.
namespace CaptureScreenLib
{
    public class DynamicOptionsBuilder
    {
        private readonly Recorder recorder;
        private DynamicAudioOptions audio;

        internal DynamicOptionsBuilder(Recorder recorder)
        {
            this.recorder = recorder;
        }

        public void SetDynamicAudioOptions(DynamicAudioOptions options) { audio = options; }
        public void SetDynamicKeyboardOptions(DynamicKeyboardOptions options) { }
        public void SetSizeForOverlay(string overlayID, ScreenSize size) { }
        public void SetOffsetForOverlay(string overlayID, ScreenSize offset) { }
        public void SetAnchorForOverlay(string overlayID, Anchor anchor) { }
        public void SetEnableDrawTextureForOverlay(string overlayID, bool enable) { }
        public void SetShapeEffectForOverlay(string overlayID, ShapeEffect effect) { }

        public void Apply()
        {
            var target = recorder.Options?.AudioOptions;
            if (audio != null && target != null)
            {
                AudioRecorder.ApplyTo(target, audio);
            }
            audio = null;
        }
    }
}
