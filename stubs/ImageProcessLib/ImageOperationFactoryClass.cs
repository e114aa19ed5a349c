// Stand-in for the ImageProcessLib coclass ImageOperationFactory: creates the operations named by
// the engine's operation ids.
using System;

namespace ImageProcessLib
{
    public class ImageOperationFactoryClass : ImageOperationFactory
    {
        public object CreateOperation(string operationId)
        {
            if (operationId == null)
                throw new ArgumentNullException("operationId");

            if (operationId.StartsWith("Image.Operation.Resize.", StringComparison.Ordinal))
                return new ResizeOperation();
            if (operationId.StartsWith("Image.Operation.Orientation.", StringComparison.Ordinal))
                return new OrientationOperation();
            if (operationId.StartsWith("Image.Operation.Rotate.Flip.", StringComparison.Ordinal))
                return new RotateFlipOperation();

            throw new ArgumentException("Unknown image operation: " + operationId, "operationId");
        }
    }
}
