// Stand-in for CaptureScreenLib's DynamicOptionsBuilder: collects live option changes and hands
// them to the recorder's options on Apply.
using System.Collections.Generic;

namespace CaptureScreenLib
{
    public class DynamicOptionsBuilder
    {
        private readonly Recorder recorder;
        private DynamicAudioOptions audio;
        private DynamicKeyboardOptions keyboard;

        internal DynamicOptionsBuilder(Recorder recorder)
        {
            this.recorder = recorder;
        }

        public Dictionary<string, ScreenSize> OverlaySizes { get; } = new Dictionary<string, ScreenSize>();
        public Dictionary<string, ScreenSize> OverlayOffsets { get; } = new Dictionary<string, ScreenSize>();
        public Dictionary<string, Anchor> OverlayAnchors { get; } = new Dictionary<string, Anchor>();
        public Dictionary<string, bool> OverlayDrawTexture { get; } = new Dictionary<string, bool>();
        public Dictionary<string, ShapeEffect> OverlayShapes { get; } = new Dictionary<string, ShapeEffect>();
        public bool IsKeyboardTappingDetected { get; private set; }

        public void SetDynamicAudioOptions(DynamicAudioOptions options) { audio = options; }
        public void SetDynamicKeyboardOptions(DynamicKeyboardOptions options) { keyboard = options; }
        public void SetSizeForOverlay(string overlayID, ScreenSize size) { OverlaySizes[overlayID] = size; }
        public void SetOffsetForOverlay(string overlayID, ScreenSize offset) { OverlayOffsets[overlayID] = offset; }
        public void SetAnchorForOverlay(string overlayID, Anchor anchor) { OverlayAnchors[overlayID] = anchor; }
        public void SetEnableDrawTextureForOverlay(string overlayID, bool enable) { OverlayDrawTexture[overlayID] = enable; }
        public void SetShapeEffectForOverlay(string overlayID, ShapeEffect effect) { OverlayShapes[overlayID] = effect; }

        public void Apply()
        {
            var target = recorder.Options?.AudioOptions;
            if (audio != null && target != null)
            {
                AudioRecorder.ApplyTo(target, audio);
            }
            if (keyboard?.IsKeyboardTappingDetected != null)
            {
                IsKeyboardTappingDetected = keyboard.IsKeyboardTappingDetected.Value;
            }
            audio = null;
            keyboard = null;
        }
    }
}
