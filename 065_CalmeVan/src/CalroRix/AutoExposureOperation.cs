using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A automatic exposure operation.
    /// </summary>
    public class AutoExposureOperation : ImageEditOperation
    {
        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // Auto mode lets the effect choose brightness and contrast from the image, so no
            // values are set here.
            var operation = (INMImageEffectBrightnessContrast)
                EffectsFactory.CreateEffect("Image.Effect.Brightness.Contrast.{012EB82C-6592-4261-9549-30E32210223C}");

            operation.Auto = true;

            return operation;
        }
    }
}
