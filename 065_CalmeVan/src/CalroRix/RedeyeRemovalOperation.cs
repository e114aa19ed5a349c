using System;
using ImageProcessLib;
using System.Windows;

namespace CalroRix
{
    /// <summary>
    ///   A redeye removal operation.
    /// </summary>
    public class RedeyeRemovalOperation : ImageEditOperation
    {
        /// <summary>
        ///   Creates operation.
        /// </summary>
        /// <param name="image">
        ///   The image to act on.
        /// </param>
        /// <returns>
        ///   The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // The image size is needed to scale the selection rectangle.
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            var imageResolution = image.ImageResolution;
            var operation = (INMImageOperationSelection)OperationFactory.CreateOperation("Image.Operation.Selection.{148F3EAA-8FF0-4fc0-BE88-D4B337565013}");
            // The selection limits red-eye removal to the normalized area, scaled to pixels and
            // truncated.
            operation.BoundingRect = new tagRECT
            {
                left = (int)(normalizedRect.Left * imageResolution.cx),
                right = (int)(normalizedRect.Right * imageResolution.cx),
                top = (int)(normalizedRect.Top * imageResolution.cy),
                bottom = (int)(normalizedRect.Bottom * imageResolution.cy)
            };
            var effect = (INMImageEffectRedEyeRemoval)EffectsFactory.CreateEffect("Image.Effect.Red.Eye.Removal.{02C5B647-9A89-4dfa-8884-4B3DB97355C0}");
            effect.Sensitive = sensitive;
            // A second selection with an all-zero rectangle follows the effect inside the
            // combination.
            var operation2 = (INMImageOperationSelection)OperationFactory.CreateOperation("Image.Operation.Selection.{148F3EAA-8FF0-4fc0-BE88-D4B337565013}");
            operation2.BoundingRect = new tagRECT
            {
                left = 0,
                right = 0,
                top = 0,
                bottom = 0
            };
            // The order is: select the area, remove red eye, then apply the second selection; the
            // effect only works inside the first selection.
            var operation3 = (INMImageOperationCombination)OperationFactory.CreateOperation("Image.Operation.Combination.{EDF3BACA-B427-4b78-BC7B-408814E6AF2D}");
            operation3.AddOperation(operation);
            operation3.AddOperation(effect);
            operation3.AddOperation(operation2);
            return operation3;
        }

        /// <summary>
        ///   Initializes a new instance of the CalroRix.RedeyeRemovalOperation
        ///   class.
        /// </summary>
        /// <param name="normalizedRect">
        ///   The normalized rectangle.
        /// </param>
        public RedeyeRemovalOperation(Rect normalizedRect)
        {
            this.normalizedRect = normalizedRect;
            // Sensitivity is fixed at 0.25 here and is part of equality and the hash.
            sensitive = 0.25;
        }

        /// <summary>
        ///   Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        ///   A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // Combines the rectangle and sensitivity so equal instances hash the same.
            return normalizedRect.GetHashCode() + sensitive.GetHashCode();
        }

        /// <summary>
        ///   Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">
        ///   The Object to compare with the current Object.
        /// </param>
        /// <returns>
        ///   true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as RedeyeRemovalOperation);
        }

        /// <summary>
        ///   Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">
        ///   The other object.
        /// </param>
        /// <returns>
        ///   True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(RedeyeRemovalOperation obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(obj, this))
            {
                return true;
            }
            return normalizedRect==obj.normalizedRect && sensitive==obj.sensitive;
        }

        /// <summary>
        ///   The normalized rectangle.
        /// </summary>
        private Rect normalizedRect;

        /// <summary>
        ///   The sensitive.
        /// </summary>
        private double sensitive;
    }
}
