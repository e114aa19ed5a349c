/*
 * Assigns fixed numeric IDs, from 2000 to 2039, to controls of an encoding profile editor. These
 * cover profile management buttons, video size, bitrate and quality settings, audio channel
 * choices, encoder buttons and the combo boxes for formats, rates, resolution and sample settings.
 */
namespace SelleVan
{
    public enum ProfileControl
    {
        /// <summary>
        /// This range overlaps ExportPageControl's 2000–2009, so a numeric ID alone does not tell
        /// which enum it belongs to.
        /// </summary>
        DeleteProfileBtn = 2000,        
        SaveAsProfileBtn = 2001,        
        MotionBtn = 2002,
        MotionDeinterlaceBtn = 2003,
        TargetSizeBtn = 2004,
        VideoQualityBtn = 2005,        
        TargetSizeEdit = 2006,
        BitrateEidt = 2007,
        AudioStereoBtn = 2008,
        AudioSurroundBtn = 2009,
        AudioMonoBtn = 2010,
        WidthEdit = 2011,
        HeightEdit = 2012,        
        SizeStandardBtn = 2013,        
        SizeUserDefinedBtn = 2014,        
        SmartEncodingStandardBtn = 2015,
        VideoEncoderBtn = 2016,        
        AudioEncoderBtn = 2017,        
        ProfileComboBox = 2018,
        VideoModeComboBox = 2019,        
        AspectRatioComboBox = 2020,
        FrameRateComboBox = 2021,
        AudioEncoderComboBox = 2022,        
        BitsPerSampleComboBox = 2023,        
        FrequencyComboBox = 2024,       
        ChannelsComboBox = 2025,       
        SampleFormatComboBox = 2026,       
        MediaTypeComboBox = 2027,
        EncodingMethodComboBox = 2028,       
        VideoFormatComboBox = 2029,      
        AudioFormatComboBox = 2030,      
        SmartEncodingComboBox = 2031,       
        ResolutionComboBox = 2032,       
        NDAudioFormatComboBox = 2033,
        QualityComboBox = 2034,
        EncoderQualityEdit = 2035,
        WMAProfileComboBox = 2036,
        ConstantBitrateComboBox = 2037,
        /// <summary>
        /// Constant and variable bitrate buttons take the last IDs, 2038 and 2039.
        /// </summary>
        ConstantBitrateBtn = 2038,
        VariableBitrateBtn = 2039
    }
}
