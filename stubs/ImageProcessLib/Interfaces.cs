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

    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public enum ImageProcess_ResizeMode
    {
        ImageProcess_ResizeMode_Fit = 0,
        ImageProcess_ResizeToFit = 0,
        ImageProcess_ResizeMode_Stretch = 1,
        ImageProcess_ResizeMode_Pixel = 2,
        ImageProcess_ResizeMode_Bilinear = 3,
        HighQuality = 3,
        Image_ProcessLib_UI_Resolution_BaseColor_WithBounds_WithoutAlpha = 4,
    }

    public enum ImageProcess_ImageFormat
    {
        ImageProcess_ImageFormat_JPEG = 0,
        ImageProcess_ImageFormat_JPG = 0,
        JPEG_ImageFormat = 0,
        IPFORMAT_JPEG = 0,
        IJF_JPEG = 0,
        JPEG = 0,
        IMG_FORMAT_JPEG = 0,
        ImageProcess_ImageFormatJPEG = 0,
        ImageProcess_ImageFormat_PNG = 1,
        ImageProcess_PNG = 1,
        IMAGEPROCESS_IMAGEFORMAT_PNG = 1,
        IF_PNG = 1,
        ImageProcess_ImageFormat_Png = 1,
        FORMAT_PNG = 1,
        IJF_PNG = 1,
        IMG_FORMAT_PNG = 1,
        ImageProcess_ImageFormat_BMP = 2,
        BMP = 2,
        IMG_FORMAT_BMP = 2,
        IMG_FORMAT_TIFF = 3,
        IMG_FORMAT_GIF = 4,
        IMG_FORMAT_HEIC = 5,
    }

    public enum ImageProcess_PixelFormat
    {
        ImageProcess_PixelFormatRGB = 0,
        ImageProcess_PixelFormatRGBA = 1,
        ImageProcess_PixelFormat_BGR_32BPP = 2,
        ImageProcess_PixelFormat_BGRA_32BPP_PARGB = 3,
    }

    public enum ImageProcess_OpenFlags
    {
        Image_ProcessLib_Open_Resource_Name = 1,
    }

    public enum ImageProcess_RotateOption
    {
        /// <summary>Quarter turns only.</summary>
        ImageProcess_RotateOption_Orthogonal = 0,
        /// <summary>Any angle; the turned image is cut to the largest upright rectangle of the old size's aspect.</summary>
        ImageProcess_RotateOption_Any = 1,
    }

    public enum ImageProcess_FlipFlag
    {
        ImageProcess_FlipNone = 0,
        ImageProcess_FlipHorizontal = 1,
        ImageProcess_FlipVertical = 2,
    }

    [System.Flags]
    public enum ImageProcess_Behavior_Flags
    {
        Image_Processing_Limit_Max_Resolution = 1,
        Image_Processing_Reduce_Memory = 2,
        Image_Processing_ImageInfo_Extraction = 4,
        Image_Processing_Tiling = 8,
    }

    public interface INMImageOperation
    {
    }

    /// <summary>Pixels handed out directly: 32 bits a pixel, blue, green, red, alpha.</summary>
    public interface INMImageData
    {
        tagSIZE size { get; }
        System.IntPtr Buffer { get; }
        int Stride { get; }
    }

    public interface INMImageOperationCrop : INMImageOperation
    {
        tagRECT Rect { get; set; }
    }

    public interface INMImageOperationCropExtend : INMImageOperation
    {
        /// <summary>0xRRGGBB of the added border.</summary>
        uint BackGroundColor { get; set; }
        int left { get; set; }
        int top { get; set; }
        int right { get; set; }
        int bottom { get; set; }
    }

    public interface INMImageOperationSelection : INMImageOperation
    {
        tagRECT BoundingRect { get; set; }
    }

    public interface INMImageOperationCombination : INMImageOperation
    {
        void AddOperation(INMImageOperation operation);
    }

    public interface INMImageEffectLightAdjustment : INMImageOperation
    {
        double Brightness { get; set; }
    }

    public interface INMImageEffectWarmCool : INMImageOperation
    {
        double Ratio { get; set; }
    }

    public interface INMImageEffectHSL : INMImageOperation
    {
        double Saturation { get; set; }
    }

    public interface INMImageEffectBrightnessContrast : INMImageOperation
    {
        bool Auto { get; set; }
    }

    public interface INMImageEffectColorBalance : INMImageOperation
    {
        bool Auto { get; set; }
    }

    public interface INMImageEffectVignette : INMImageOperation
    {
        double CenterX { get; set; }
        double CenterY { get; set; }
        double RadiusX { get; set; }
        double RadiusY { get; set; }
        double ExtendX { get; set; }
        double ExtendY { get; set; }
        double Darkness { get; set; }
    }

    public interface INMImageEffectSharpen : INMImageOperation
    {
        double Sharpness { get; set; }
    }

    public interface INMImageEffectAntique : INMImageOperation
    {
        double Oldness { get; set; }
    }

    public interface INMImageEffectGlow : INMImageOperation
    {
        int Radius { get; set; }
        double Brightness { get; set; }
        double Sharpness { get; set; }
    }

    public interface INMImageEffectRedEyeRemoval : INMImageOperation
    {
        double Sensitive { get; set; }
    }

    public interface INMImageEffectGaussBlur : INMImageOperation
    {
        double Sigma { get; set; }
    }

    public interface INMImageEffectFactory
    {
        INMImageOperation CreateEffect(string effectId);
    }

    public interface INMImageOperationFactory
    {
        object CreateOperation(string operationId);
    }

    public interface INMImageProcessingConfig
    {
        int BehaviorFlags { get; set; }
        long MaxImageResolutionForFullProcessing { get; set; }
    }

    public interface INMImageFactory
    {
        INMImageManager OpenJPEGImage(IStream stream, bool readMetadata);

        void SetSoftwareMetadata(string software);
    }

    public interface INMImageOperationResize : INMImageOperation
    {
        tagRECT SourceRect { get; set; }
        bool KeepAspectRatio { get; set; }
        tagSIZE Resolution { get; set; }
        bool CropToAspectRatio { get; set; }
        ImageProcess_ResizeMode ResizeMode { get; set; }
    }

    public interface INMImageOperationOrientation : INMImageOperation
    {
        bool AutoOrientation { get; set; }
        bool Lossless { get; set; }
    }

    public interface INMImageOperationRotateFlip : INMImageOperation
    {
        /// <summary>Counter-clockwise angle in radians.</summary>
        double RotateDegree { get; set; }
        ImageProcess_RotateOption RotateOption { get; set; }
        ImageProcess_FlipFlag FlipFlag { get; set; }
    }

    public interface INMImageOperationList
    {
        /// <summary>Adds an operation after the ones in force; operations undone before are dropped.</summary>
        void AddOperation(INMImageOperation operation);
        void Undo(int count);
        void Redo(int count);
        int GetCanUndoCount();
        int GetCanRedoCount();
    }

    public interface INMImageOption
    {
        double JPEGQuality { get; set; }
        bool AllowExifDataTransfer { get; set; }
    }

    public interface INMImageManager
    {
        INMImageOperationList OperationList { get; }

        INMImageOption Option { get; }

        ImageProcess_ImageFormat RawFormat { get; }

        tagSIZE ImageResolution { get; }

        bool HasAlphaChannel { get; }

        void ExportTo(ImageProcess_ImageFormat format, IStream target);

        void ExportTo(ImageProcess_ImageFormat format, IStream target, string software);

        /// <summary>Writes the image with its operations and then the given one, scaled to size.</summary>
        void Preview(INMImageOperation operation, ImageProcess_ImageFormat format, tagSIZE size, IStream target);

        INMImageData PreviewDirect(INMImageOperation operation, ImageProcess_PixelFormat format, tagSIZE size);

        /// <summary>Writes a thumbnail that fits size.</summary>
        void CreateThumbnail(ImageProcess_ImageFormat format, tagSIZE size, int keepAspectRatio, int reserved1, int reserved2, IStream target);

        INMImageData ExportDirect(ImageProcess_PixelFormat format);
    }

    public interface INMImageFactory2
    {
        void OpenImage(string path, IStream stream, int flags, out int errorId, out INMImageManager imageManager);

        void SetSoftwareMetadata(string software);
    }

    public static class ImageFactory2Extensions
    {
        /// <summary>
        /// The form of OpenImage that passes the format and the manager by reference: the same call.
        /// </summary>
        public static void OpenImage(this INMImageFactory2 factory, string path, IStream stream, int flags, ref int format, ref INMImageManager imageManager)
        {
            int errorId;
            INMImageManager opened;
            factory.OpenImage(path, stream, flags, out errorId, out opened);
            imageManager = opened;
            format = (int)opened.RawFormat;
        }
    }

    public interface ImageOperationFactory
    {
        object CreateOperation(string operationId);
    }
}
