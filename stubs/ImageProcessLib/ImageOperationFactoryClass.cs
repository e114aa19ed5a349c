// Stand-in for the ImageProcessLib coclass ImageOperationFactory: creates the operations named by
// the engine's operation ids.
using System;

namespace ImageProcessLib
{
    public class ImageOperationFactoryClass : ImageOperationFactory, INMImageOperationFactory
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
            if (operationId.StartsWith("Image.Operation.Crop.Extend.", StringComparison.Ordinal))
                return new CropExtendOperation();
            if (operationId.StartsWith("Image.Operation.Crop.", StringComparison.Ordinal))
                return new CropOperation();
            if (operationId.StartsWith("Image.Operation.Combination.", StringComparison.Ordinal))
                return new CombinationOperation();
            if (operationId.StartsWith("Image.Operation.Selection.", StringComparison.Ordinal))
                return new SelectionOperation();

            throw new ArgumentException("Unknown image operation: " + operationId, "operationId");
        }
    }
}
