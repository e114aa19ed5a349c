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
