using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A vignette operation.
    /// </summary>
    public class VignetteOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.VignetteOperation class.
        /// </summary>
        public VignetteOperation() : base()
        {
             // The center and radii appear to be fractions of the image size; the centered
             // defaults give a symmetric vignette.
             centerX = 0.5;
             centerY = 0.5;
             radiusX = 0.7;
             radiusY = 0.7;
             extendX = 0.3;
             extendY = 0.3;
             // Default darkness of the vignetted edge.
             darkness = 0.3;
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
            // A new effect is created on every call, and all seven settings are copied into it.
            var operation = (INMImageEffectVignette)
                EffectsFactory.CreateEffect("Image.Effect.Vignette.{8D4AFE30-45B2-4b10-8206-C153F5660555}");

            operation.CenterX = centerX;
            operation.CenterY = centerY;
            operation.RadiusX = radiusX;
            operation.RadiusY = radiusY;
            operation.ExtendX = extendX;
            operation.ExtendY = extendY;
            operation.Darkness = darkness;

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
            // The seven settings are summed, so equal instances hash the same; different settings
            // can share a hash, and Equals tells them apart.
            return (this.centerX + this.centerY + this.radiusX + this.radiusY + this.extendX + this.extendY + this.darkness).GetHashCode();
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
            return Equals(obj as VignetteOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(VignetteOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            // All seven settings must match exactly for two vignettes to be equal.
            return this.centerX == obj.centerX && this.centerY == obj.centerY && this.radiusX == obj.radiusX 
                && this.radiusY == obj.radiusY && this.extendX == obj.extendX && this.extendY == obj.extendY && this.darkness == obj.darkness;
        }
        
        /// <summary>
        /// The center x.
        /// </summary>
        private double centerX;

        /// <summary>
        /// The center y.
        /// </summary>
        private double centerY;

        /// <summary>
        /// The radius x.
        /// </summary>
        private double radiusX;

        /// <summary>
        /// The radius y.
        /// </summary>
        private double radiusY;

        /// <summary>
        /// The extend x.
        /// </summary>
        private double extendX;

        /// <summary>
        /// The extend y.
        /// </summary>
        private double extendY;

        /// <summary>
        /// The darkness.
        /// </summary>
        private double darkness;
    }
}
