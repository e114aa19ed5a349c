// Stand-in for NEEPro.TLTextEngineParams of the maker's editing engine (COM interop): the look of a text effect (colours are ARGB values).
namespace NEEPro
{
    public struct TLTextEngineParams
    {
        public uint FontSize;
        public uint FontStyle;
        public uint Alignment;
        public uint Color;
        public TLTextFillMode BodyFillMode;
        public uint BodyGradientColor;
        public double BodyGradientAngle;
        public uint OutlineColor;
        public TLTextFillMode OutlineFillMode;
        public uint OutlineGradientColor;
        public double OutlineGradientAngle;
        public double OutlineOpacity;
        public double OutlineThickness;
        public uint ShadowColor;
        public TLTextFillMode ShadowFillMode;
        public uint ShadowGradientColor;
        public double ShadowGradientAngle;
        public double ShadowOpacity;
        public double ShadowX;
        public double ShadowY;
        public double ShadowBlur;
        public uint BackgroundColor;
        public int LetterSpacing;
        public int RowSpacing;
    }
}
