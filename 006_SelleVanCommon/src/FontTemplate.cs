namespace SelleVan.Common
{
    /// <summary>
    /// Stores the fill, shadow, outline, font and alignment settings of one text style.
    /// </summary>
    public class FontTemplate
    {
        // Property Fill
        public MFEditing.FontFillMode FillMode;   // fill mode	
        public int Color;                                         // fill color
        public int GradientColor;                               // a graident color after Color.
        public double GradientAngle;                            // gradient angle
        public double Opacity;                                    //Opacity

        public bool IsMultiLine;						        // whether multiline
        /// <summary>
        /// 0 means no tile texture from the file; the valid range is 0 to 8.
        /// </summary>
        public int TileTex;                                       // 0-8 default 0, 平铺文件中的纹理序号，0代表不使用文件中的纹理

        // Property Shadow
        public MFEditing.FontFillMode ShadowFillMode;  // fill mode
        public int ShadowColor;                                   // Shadow color
        public int ShadowGradientColor;                         // Shadow GradientColor
        public double ShadowGradientAngle;                      // Shadow GradientAngle
        public double ShadowAngle;                             // Shadow angle 
        public double ShadowDistance;                          // Shadow Distance 
        public double ShadowOpacity;                           // Shadow Opacity 
        public double ShadowSmooth;                            // ShadowSmooth

        // Property Outline
        public MFEditing.FontFillMode OutlineFillMode;
        public int OutlineColor;
        public int OutlineGradientColor;
        public double OutlineGradientAngle;
        public double OutlineOpacity;
        public double OutlineThickness;
        public double OutlineTileTex;

        public string FontName;										// Font Name
        public int FontSize;											// font size
        /// <summary>
        /// FontStyle is a bit field; the trailing comment names its flags.
        /// </summary>
        public int FontStyle;                                         // BD1xB1D0IUS2

        public MFEditing.TextAlignment Alignment; //文字对齐方式
        public int thumnailIndex;//预览图索引

        public FontTemplate()
        {
            this.IsMultiLine = false;
            this.TileTex = 0;
        }
    } // end of FontTemplate class
}
