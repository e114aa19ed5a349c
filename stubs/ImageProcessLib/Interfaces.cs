// Stand-in for the COM type library ImageProcessLib (the image engine): the interfaces, enums and
// structs that its callers use.
using System.Runtime.InteropServices.ComTypes;

namespace ImageProcessLib
{
    public struct tagSIZE
    {
        public int cx;
        public int cy;
    }

    public enum ImageProcess_ResizeMode
    {
        ImageProcess_ResizeMode_Fit = 0,
        ImageProcess_ResizeMode_Stretch = 1,
    }

    public enum ImageProcess_ImageFormat
    {
        ImageProcess_ImageFormat_JPEG = 0,
        ImageProcess_ImageFormat_PNG = 1,
        ImageProcess_ImageFormat_BMP = 2,
    }

    public interface INMImageOperation
    {
    }

    public interface INMImageOperationResize
    {
        bool KeepAspectRatio { get; set; }
        tagSIZE Resolution { get; set; }
        bool CropToAspectRatio { get; set; }
        ImageProcess_ResizeMode ResizeMode { get; set; }
    }

    public interface INMImageOperationOrientation
    {
        bool AutoOrientation { get; set; }
        bool Lossless { get; set; }
    }

    public interface INMImageOperationRotateFlip
    {
        /// <summary>Counter-clockwise angle in radians.</summary>
        double RotateDegree { get; set; }
    }

    public interface INMImageOperationList
    {
        void AddOperation(INMImageOperation operation);
    }

    public interface INMImageOption
    {
        double JPEGQuality { get; set; }
        bool AllowExifDataTransfer { get; set; }
    }

    public interface INMImageManager
    {
        INMImageOperationList OperationList { get; }

        void ExportTo(ImageProcess_ImageFormat format, IStream target);
    }

    public interface INMImageFactory2
    {
        void OpenImage(string path, IStream stream, int flags, out int errorId, out INMImageManager imageManager);
    }

    public interface ImageOperationFactory
    {
        object CreateOperation(string operationId);
    }
}
