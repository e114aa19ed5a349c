using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// An antique operation.
    /// </summary>
    public class AntiqueOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.AntiqueOperation class.
        /// </summary>
        public AntiqueOperation() : base()
        {
             // Default oldness; it is the only setting passed to the effect.
             oldness = 0.5;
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
            var operation = (INMImageEffectAntique)
                EffectsFactory.CreateEffect("Image.Effect.Antique.{6B5CEF8E-1124-455c-BA2F-F9A1EE7D6CE9}");

            // Oldness is the only setting of the antique effect that is set here.
            operation.Oldness = oldness;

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
            // Equal oldness gives an equal hash, matching Equals.
            return this.oldness.GetHashCode();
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
            return Equals(obj as AntiqueOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(AntiqueOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            return this.oldness == obj.oldness;
        }
        
        /// <summary>
        /// The oldness.
        /// </summary>
        private double oldness;
    }
}
