
namespace Ellemex.Recode.CommonContracts.Encoding
{
    public enum OutputSizeTypes
    {
        FitToTarget,
        Manual,
        CustomCompressionQuality,
        SmartFitToTargetSize,
        Customization,
        Large,
        Small,
        Medium,
        Huge,
        SizeAuto,
        SizeGoodSize,
        SizeFitToTargetSize,
        SizeLowSize,
        SizeIntermediateSize,
        SizeHighSize
    }
}
