// Stand-in for the ImageProcessLib coclass NMImageEffectsFactory: creates the effects named by the
// engine's effect ids.
using System;

namespace ImageProcessLib
{
    public class NMImageEffectsFactoryClass : INMImageEffectFactory
    {
        public INMImageOperation CreateEffect(string effectId)
        {
            if (effectId == null)
                throw new ArgumentNullException("effectId");

            if (effectId.StartsWith("Image.Effect.Gray.Scale.", StringComparison.Ordinal))
                return new GrayScaleEffect();
            if (effectId.StartsWith("Image.Effect.Sepia.", StringComparison.Ordinal))
                return new SepiaEffect();
            if (effectId.StartsWith("Image.Effect.Antique.", StringComparison.Ordinal))
                return new AntiqueEffect();
            if (effectId.StartsWith("Image.Effect.Gauss.Blur.", StringComparison.Ordinal))
                return new GaussBlurEffect();
            if (effectId.StartsWith("Image.Effect.Sharpen.", StringComparison.Ordinal))
                return new SharpenEffect();
            if (effectId.StartsWith("Image.Effect.Glow.", StringComparison.Ordinal))
                return new GlowEffect();
            if (effectId.StartsWith("Image.Effect.Vignette.", StringComparison.Ordinal))
                return new VignetteEffect();
            if (effectId.StartsWith("Image.Effect.Light.Adjustment.", StringComparison.Ordinal))
                return new LightAdjustmentEffect();
            if (effectId.StartsWith("Image.Effect.Warm.Cool.", StringComparison.Ordinal))
                return new WarmCoolEffect();
            if (effectId.StartsWith("Image.Effect.HSL.", StringComparison.Ordinal))
                return new HslEffect();
            if (effectId.StartsWith("Image.Effect.Brightness.Contrast.", StringComparison.Ordinal))
                return new BrightnessContrastEffect();
            if (effectId.StartsWith("Image.Effect.Color.Balance.", StringComparison.Ordinal))
                return new ColorBalanceEffect();
            if (effectId.StartsWith("Image.Effect.Red.Eye.Removal.", StringComparison.Ordinal))
                return new RedEyeRemovalEffect();
            if (effectId.StartsWith("Image.Effect.Automatic.Red.Eye.Removal.", StringComparison.Ordinal))
                return new RedEyeRemovalEffect { Sensitive = 0.5 };

            throw new ArgumentException("Unknown image effect: " + effectId, "effectId");
        }
    }
}
