using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A glow operation.
    /// </summary>
    public class GlowOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.GlowOperation class.
        /// </summary>
        public GlowOperation() : base()
        {
             // The radius is an int; the brightness and sharpness are doubles.
             radius = 5;
             brightness = 0.3;
             sharpness = 0.5;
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
            var operation = (INMImageEffectGlow)
                EffectsFactory.CreateEffect("Image.Effect.Glow.{F1928B66-0E84-43b5-8DC9-8236CF63F390}");

            // All three settings are copied into a new effect on every call.
            operation.Radius = radius;
            operation.Brightness = brightness;
            operation.Sharpness = sharpness;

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
            // The int radius is widened and summed with the doubles, so equal instances hash the
            // same.
            return (this.radius + this.brightness + this.sharpness).GetHashCode();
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
            return Equals(obj as GlowOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(GlowOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            // All three settings must match exactly.
            return this.radius == obj.radius && this.brightness == obj.brightness && this.sharpness == obj.sharpness;
        }
        
        /// <summary>
        /// The radius.
        /// </summary>
        private int radius;

        /// <summary>
        /// The brightness.
        /// </summary>
        private double brightness;

        /// <summary>
        /// The sharpness.
        /// </summary>
        private double sharpness;
    }
}
