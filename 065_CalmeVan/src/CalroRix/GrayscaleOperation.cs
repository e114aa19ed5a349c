/*
 * Provides a grayscale edit whose operation comes from the effects factory, not the operation
 * factory. Apply only defers to the base, which queues that effect.
 */
using System;
using System.Windows.Media.Effects;
using CalmeVan;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public class GrayscaleOperation : ImageEditOperation
    {
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            return EffectsFactory.CreateEffect("Image.Effect.Gray.Scale.{72C20FD8-E9C9-4554-AF8B-B788CCB85183}");
        }

        public override void Apply(INMImageManager image)
        {
            base.Apply(image);
        }
    }
}
