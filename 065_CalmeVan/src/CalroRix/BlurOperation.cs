using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A blur operation.
    /// </summary>
    public class BlurOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.BlurOperation class.
        /// </summary>
        public BlurOperation() : this(1.0) { }

        /// <summary>
        /// Initializes a new instance of the CalroRix.BlurOperation class.
        /// </summary>
        /// <param name="sigma">The sigma.</param>
        public BlurOperation(double sigma) : base() {

            // Stored unchecked and passed directly to the blur effect.
            this.sigma = sigma;
        }

        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image){

            // Uses the approximated Gaussian blur effect, whose only setting given here is sigma.
            var operation = (INMImageEffectGaussBlur)
                EffectsFactory.CreateEffect("Image.Effect.Gauss.Blur.Approximated.{D6EA9AD6-8D43-4092-B432-9C615B7EB7B5}");
            operation.Sigma = sigma;
            return operation;
        }

        /// <summary>
        /// Applies the given image.
        /// </summary>
        /// <param name="image">The image.</param>
        public override void Apply(INMImageManager image)
        {
            base.Apply(image);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // Equal sigma gives an equal hash, matching Equals.
            return this.sigma.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>
        /// true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as BlurOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(BlurOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            return this.sigma == obj.sigma;
        }

        /// <summary>
        /// The sigma.
        /// </summary>
        private double sigma;
    }
}
