using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A automatic color operation.
    /// </summary>
    public class AutoColorOperation : ImageEditOperation
    {
        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image){

            // Auto mode lets the effect choose the balance from the image.
            var operation = (INMImageEffectColorBalance)
                EffectsFactory.CreateEffect("Image.Effect.Color.Balance.{F1EB2A7D-5F48-4ee7-8098-6CFE7FF9729B}");
            operation.Auto = true;
            return operation;
        }
    }
}
