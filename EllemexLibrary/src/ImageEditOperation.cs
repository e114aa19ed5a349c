using System;
using ImageProcessLib;

namespace Ellemex.Library
{
    /// <summary>
    /// An edit of an image: Apply queues the engine operation that CreateOperation makes on the
    /// image's operation list, and the image's export runs it. An edit that makes no operation
    /// (null) leaves the image as it is.
    /// </summary>
    [Serializable]
    public abstract class ImageEditOperation
    {
        [NonSerialized]
        private static ImageOperationFactoryClass operationFactory;

        /// <summary>
        /// Creates the engine's operations by their ids ("Image.Operation.Resize.{...}", ...).
        /// </summary>
        public static ImageOperationFactoryClass OperationFactory
        {
            get { return operationFactory ?? (operationFactory = new ImageOperationFactoryClass()); }
        }

        [NonSerialized]
        private static INMImageEffectFactory effectsFactory;

        /// <summary>
        /// Creates the engine's effects by their ids ("Image.Effect.Gray.Scale.{...}", ...).
        /// </summary>
        protected static INMImageEffectFactory EffectsFactory
        {
            get { return effectsFactory ?? (effectsFactory = new NMImageEffectsFactoryClass()); }
        }

        /// <summary>
        /// Whether the edit changes the picture's size or orientation, so a zoomed view must be fitted anew.
        /// </summary>
        public virtual bool DoesAffectZoom
        {
            get { return false; }
        }

        /// <summary>
        /// Whether this edit is one the trial edition marks (an operation says so by overriding this; the
        /// plain edits are not).
        /// </summary>
        public virtual bool IsTrial
        {
            get { return false; }
        }

        /// <summary>
        /// Two edits are the same when they are of one kind; an edit with settings compares them as well.
        /// </summary>
        public virtual bool Equals(ImageEditOperation other)
        {
            return other != null && GetType() == other.GetType();
        }

        /// <summary>
        /// The engine operation of the edit (null for none); an edit that changes the picture overrides this.
        /// </summary>
        protected virtual INMImageOperation CreateOperation(INMImageManager image)
        {
            return null;
        }

        public virtual void Apply(INMImageManager image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            INMImageOperation operation = CreateOperation(image);
            if (operation != null)
            {
                image.OperationList.AddOperation(operation);
            }
        }
    }
}
