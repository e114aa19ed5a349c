using System;
using ImageProcessLib;
using System.Windows;
using System.Drawing;

namespace CalroRix
{
    /// <summary>
    /// A automatic redeye removal operation.
    /// </summary>
    public class AutoRedeyeRemovalOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.AutoRedeyeRemovalOperation class.
        /// </summary>
        public AutoRedeyeRemovalOperation() : base() { }

        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown when one or more required arguments
        /// are null.</exception>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // The image itself is unused here, but a null image is still rejected.
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            return EffectsFactory.CreateEffect("Image.Effect.Automatic.Red.Eye.Removal.Reference.{6F8F58A3-D6F8-442f-8732-5F137747BCCC}");
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // Every instance has the same hash, which matches Equals treating any two instances as
            // equal.
            return this.GetType().GetHashCode();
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
            return Equals(obj as AutoRedeyeRemovalOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public static bool Equals(AutoRedeyeRemovalOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            return true;
        }
    }
}
