/*
 * Builds an auto-enhance edit as one combination of two effects, automatic color balance and
 * automatic brightness and contrast, with all three objects created anew on each call; the image
 * argument is never read.
 */
using System.Windows;
using System.Windows.Media;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A automatic enhance operation.
    /// </summary>
    public class AutoEnhanceOperation : ImageEditOperation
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
            var operation1 = (INMImageEffectColorBalance)
                EffectsFactory.CreateEffect("Image.Effect.Color.Balance.{F1EB2A7D-5F48-4ee7-8098-6CFE7FF9729B}");
            operation1.Auto = true;

            var operation2 = (INMImageEffectBrightnessContrast)
                EffectsFactory.CreateEffect("Image.Effect.Brightness.Contrast.{012EB82C-6592-4261-9549-30E32210223C}");
            operation2.Auto = true;

            var operation = (INMImageOperationCombination)OperationFactory.CreateOperation("Image.Operation.Combination.{EDF3BACA-B427-4b78-BC7B-408814E6AF2D}");
            // Color balance is added before brightness and contrast, so swapping these two calls
            // changes the order the combination holds.
            operation.AddOperation(operation1);
            operation.AddOperation(operation2);

            return operation;
        }
    }
}
