using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A sharpen operation.
    /// </summary>
    public class SharpenOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.SharpenOperation class.
        /// </summary>
        public SharpenOperation() : this(0.5) { }

        /// <summary>
        /// Initializes a new instance of the CalroRix.SharpenOperation class.
        /// </summary>
        /// <param name="sharpness">The sharpness.</param>
        public SharpenOperation(double sharpness) : base() {

            // The value is stored unchecked and passed as-is to the sharpen effect.
            this.sharpness = sharpness;
        }

        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // A new effect is created on every call, so the stored sharpness always reaches it.
            var operation = (INMImageEffectSharpen)
                EffectsFactory.CreateEffect("Image.Effect.Sharpen.{EE63EA41-CD99-4c18-BFC1-8A1BED859B7D}");
            operation.Sharpness = sharpness;
            return operation;
        }

        /// <summary>
        /// Applies the given image.
        /// </summary>
        /// <param name="image">The image.</param>
        public override void Apply(INMImageManager image){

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
            // Equal sharpness gives an equal hash, matching Equals.
            return this.sharpness.GetHashCode();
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
            return Equals(obj as SharpenOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(SharpenOperation obj)
        {

            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            return this.sharpness == obj.sharpness;
        }

        /// <summary>
        /// The sharpness.
        /// </summary>
        private double sharpness;
    }
}
