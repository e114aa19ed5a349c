using CalmeVan.Resources;

namespace CalmeVan.UIControl
{
     /// <summary>
    ///  defines the proportion mode of the crop control
    /// </summary>
    public enum CropProportionMode
    {
        /// <summary>
        /// custom proportion
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_CUSTOM)]
        [CropProportion(0)]
        Custom=0,
        Free = Custom,
        /// <summary>
        /// the original proportion of current image
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_ORIGINAL)]
        [CropProportion(0)]
        Original,
        /// <summary>
        /// width/height = 5/8
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO5X8)]
        [CropProportion(0.625)]
        Ratio5X8,
        /// <summary>
        /// width/height = 9/13
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO9X13)]
        [CropProportion(9d/13)]
        Ratio9X13,
        /// <summary>
        /// width/height = 10/15
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO10X15)]
        [CropProportion(10d/15)]
        Ratio10X15,
        /// <summary>
        /// width/height = 13/18
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO13X18)]
        [CropProportion(13d/18)]
        Ratio13X18,
        /// <summary>
        /// width/height = 20/25
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO20X25)]
        [CropProportion(0.8)]
        Ratio20X25,
        /// <summary>
        /// width/height = 24/31
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIOLETTER)]
        [CropProportion(24d/31)]
        RatioLetter,
        /// <summary>
        /// width/height = 420/594
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIOA4)]
        [CropProportion(420d/594)]
        RatioA4,
        /// <summary>
        /// width/height = 1/1
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER)]
        [CropProportion(1)]
        SquareDiscCover,
        /// <summary>
        /// width/height = 4/3
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO4X3)]
        [CropProportion(4d/3)]
        Ratio4X3,
        /// <summary>
        /// width/height = 16/9
        /// </summary>
        [LocalizableDescription(StringId.IDS_CROP_PROPORTION_MODE_RATIO16X9)]
        [CropProportion(16d/9)]      
        Ratio16X9
    }

    
}
