namespace SelleVan.Common.Interop
{
	using System;


      /// <summary>
    /// DSAttrib(Media Descriptor) GUIDs are used to identify the attributes associated 
    /// within media samples, they are used to qualify a media sample with an attribute 
    /// which is required by Media Streaming interfaces
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.guid.aspx"/>
    /// </summary>
    public sealed class DSAttrib
    {
        /// <summary>
        /// The private constructor blocks instances, so the class acts only as a holder for static
        /// GUID values.
        /// </summary>
        private DSAttrib()
        { }
        /// <summary>
        /// These GUIDs are matched by value against attributes attached to media samples, so every
        /// field must be kept exactly as written.
        /// </summary>
        public static readonly Guid UDCRTag = new Guid(0XEB7836CA, 0X14FF, 0X4919, 0XBC, 0XE7, 0X3A, 0XF1, 0X23, 0X19, 0XE5, 0X0C);
        /// <summary>
        /// The Guid(uint, ushort, ushort, byte x8) overload keeps the textual GUID order, so each
        /// argument maps to one group of the registry form.
        /// </summary>
        public static readonly Guid PicSampleSeq = new Guid(0X2F5BAE02, 0X7B8F, 0X4F60, 0X82, 0XD6, 0XE4, 0XEA, 0X2F, 0X1F, 0X4C, 0X99);
    }

    /// <summary>
    /// Property Set GUID are sets of IDs used in property requests, the Codec API 
    /// supports common property set GUIDs for requesting media type information or 
    /// encoder status, while a filter can declare its own property set IDs
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.guid.aspx"/>
    /// </summary>
    public sealed class PropSetID
    {
		/// <summary>
		/// The private constructor keeps this as a static holder; nothing in the shown code creates
		/// an instance.
		/// </summary>
		private PropSetID()
		{ }
		/// <summary>
		/// Property set IDs are compared by value against the sets a filter reports, so a single
		/// changed byte makes the request fail to match.
		/// </summary>
		public static readonly Guid Pin = new Guid(0X9B00F101, 0X1567, 0X11d1, 0XB3, 0XF1, 0X00, 0XAA, 0X00, 0X37, 0X61, 0XC5);
        public static readonly Guid DroppedFrames = new Guid(0XC6E13344, 0X30AC, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
        /// <summary>
        /// The ENCAPIPARAM and CODECAPI names follow the DirectShow encoder and codec API
        /// identifiers, and their values must match the platform headers exactly.
        /// </summary>
        public static readonly Guid ENCAPIPARAM_BitRate = new Guid(0X49CC4C43, 0XCA83, 0X4ad4, 0XA9, 0XAF, 0XF3, 0X69, 0X6A, 0XF6, 0X66, 0XDF);
		public static readonly Guid ENCAPIPARAM_PeakBitRate = new Guid(0X703F16A9, 0X3D48, 0X44A1, 0XB0, 0X77, 0X01, 0X8D, 0XFF, 0X91, 0X5D, 0X19);
		public static readonly Guid ENCAPIPARAM_BitRateMode = new Guid(0XEE5FB25C, 0XC713, 0X40D1, 0X9D, 0X58, 0XC0, 0XD7, 0X24, 0X1E, 0X25, 0X0F);
        public static readonly Guid ENCAPIPARAM_SAP_MODE = new Guid(0X0C0171DB, 0XFEFC, 0X4AF7, 0X99, 0X91, 0XA5, 0X65, 0X7C, 0X19, 0X1C, 0XD1);
        /// <summary>
        /// Lower-case hex digits such as 0X11d1 are read the same as upper case, so mixed casing
        /// does not change any value.
        /// </summary>
        public static readonly Guid CODECAPI_AVDecMmcssClass = new Guid(0XE0AD4828, 0XDF66, 0X4893, 0X9F, 0X33, 0X78, 0X8A, 0XA4, 0XEC, 0X40, 0X82);
        public static readonly Guid CODECAPI_ChangeLists = new Guid(0X62B12ACF, 0XF6B0, 0X47D9, 0X94, 0X56, 0X96, 0XF2, 0X2C, 0X4E, 0X0B, 0X9D);
        public static readonly Guid CODECAPI_VideoEncoder = new Guid(0X7112E8E1, 0X3D03, 0X47EF, 0X8E, 0X60, 0X03, 0XF1, 0XCF, 0X53, 0X73, 0X01);
        public static readonly Guid CODECAPI_AudioEncoder = new Guid(0XB9D19A3E, 0XF897, 0X429C, 0XBC, 0X46, 0X81, 0X38, 0XB7, 0X27, 0X2B, 0X2D);
        public static readonly Guid CODECAPI_SetAllDefaults = new Guid(0X6C5E6A7C, 0XACF8, 0X4F55, 0XA9, 0X99, 0X1A, 0X62, 0X81, 0X09, 0X05, 0X1B);
		public static readonly Guid CODECAPI_AllSettings = new Guid(0X6A577E92, 0X83E1, 0X4113, 0XAD, 0XC2, 0X4F, 0XCE, 0XC3, 0X2F, 0X83, 0XA1);
        public static readonly Guid CODECAPI_SupportsEvents = new Guid(0X0581AF97, 0X7693, 0X4DBD, 0X9D, 0XCA, 0X3F, 0X9E, 0XBD, 0X65, 0X85, 0XA1);
        public static readonly Guid CODECAPI_CurrentChangeList = new Guid(0X1CB14E83, 0X7D72, 0X4657, 0X83, 0XFD, 0X47, 0XA2, 0XC5, 0XB9, 0XD1, 0X3D);
    }

    /// <summary>
    /// Media Sample Timing GUIDs are used to represent media times in various formats.  
    /// It is used in Filter graphs from an upstream connection by querying an 
    /// IMediaSeeking interface
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.guid.aspx"/>
    /// </summary>
    public sealed class TimeFormat
    {
		/// <summary>
		/// The private constructor blocks instances; the fields are the time format identifiers
		/// passed to IMediaSeeking.
		/// </summary>
		private TimeFormat()
		{ }
		/// <summary>
		/// None is the all-zero Guid built from a string and equals Guid.Empty. The other formats
		/// use the numeric overload.
		/// </summary>
		public static readonly Guid None = new Guid("00000000-0000-0000-0000-000000000000");
		/// <summary>
		/// The time formats differ only in the last digit of the first group, so a single-digit
		/// error quietly selects another format.
		/// </summary>
		public static readonly Guid Frame = new Guid(0X7B785570, 0X8C82, 0X11cf, 0XBC, 0X0C, 0X00, 0XAA, 0X00, 0XAC, 0X74, 0XF6);
		public static readonly Guid Byte = new Guid(0X7B785571, 0X8C82, 0X11cf, 0XBC, 0X0C, 0X00, 0XAA, 0X00, 0XAC, 0X74, 0XF6);
		public static readonly Guid Sample = new Guid(0X7B785572, 0X8C82, 0X11cf, 0XBC, 0X0C, 0X00, 0XAA, 0X00, 0XAC, 0X74, 0XF6);
		public static readonly Guid Field = new Guid(0X7B785573, 0X8C82, 0X11cf, 0XBC, 0X0C, 0X00, 0XAA, 0X00, 0XAC, 0X74, 0XF6);
		/// <summary>
		/// MediaTime is the format in which IMediaSeeking reports positions in 100-nanosecond
		/// units.
		/// </summary>
		public static readonly Guid MediaTime = new Guid(0X7B785574, 0X8C82, 0X11cf, 0XBC, 0X0C, 0X00, 0XAA, 0X00, 0XAC, 0X74, 0XF6);
    }

    /// <summary>
    /// COM property page class IDs, each valid ISpecifyPropertyPages interface for a 
    /// particular filter will accept one of the listed GUIDs in a CreateClassEnum call
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.guid.aspx"/>
    /// </summary>
    public sealed class PropertyPages
    {
        /// <summary>
        /// The private constructor blocks instances; the class only groups the class IDs of
        /// property pages.
        /// </summary>
        private PropertyPages()
        { }
        /// <summary>
        /// These values are compared against the page class IDs a filter returns, so they must
        /// match the registered COM classes exactly.
        /// </summary>
        public static readonly Guid CrossbarFilterPropertyPage = new Guid(0X71F96461, 0X78F3, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
        public static readonly Guid AudioInputMixer = new Guid(0X2CA8CA52, 0X3C3F, 0X11D2, 0XB7, 0X3D, 0X00, 0XC0, 0X4F, 0XB6, 0XBD, 0X3D);
        public static readonly Guid AudioProperties = new Guid(0X05589FAF, 0XC356, 0X11CE, 0XBF, 0X01, 0X00, 0XAA, 0X00, 0X55, 0X59, 0X5A);
        public static readonly Guid AudioRendererAdvancedProperties = new Guid(0X37E92A92, 0XD9AA, 0X11D2, 0XBF, 0X84, 0X8E, 0XF2, 0XB1, 0X55, 0X5A, 0XED);
        public static readonly Guid AviMux = new Guid(0XC647B5C0, 0X157C, 0X11d0, 0XBD, 0X23, 0X00, 0XA0, 0XC9, 0X11, 0XCE, 0X86);
        /// <summary>
        /// AviMux and AviMux1 are two separate class IDs that share the trailing bytes but differ
        /// in the first groups.
        /// </summary>
        public static readonly Guid AviMux1 = new Guid(0X0A9AE910, 0X85C0, 0X11d0, 0XBD, 0X42, 0X00, 0XA0, 0XC9, 0X11, 0XCE, 0X86);
        public static readonly Guid DVDec = new Guid(0X101193C0, 0X0BFE, 0X11D0, 0XAF, 0X91, 0X00, 0XAA, 0X00, 0XB6, 0X7A, 0X42);
        public static readonly Guid DVEnc = new Guid(0X4150F050, 0XBB6F, 0X11D0, 0XAF, 0XB9, 0X00, 0XAA, 0X00, 0XB6, 0X7A, 0X42);
        public static readonly Guid Modex = new Guid(0X0618AA30, 0X6BC4, 0X11CF, 0XBF, 0X36, 0X00, 0XAA, 0X00, 0X55, 0X59, 0X5A);
        public static readonly Guid Capture = new Guid(0X1B544C22, 0XFD0B, 0X11CE, 0X8C, 0X63, 0X00, 0XAA, 0X00, 0X44, 0XB5, 0X1F);
        public static readonly Guid WstDecoder = new Guid(0X04E27F80, 0X91E4, 0X11D3, 0XA1, 0X84, 0X00, 0X10, 0X5A, 0XEF, 0X9F, 0X33);
        public static readonly Guid DVMux = new Guid(0X4DB880E0, 0XC10D, 0X11D0, 0XAF, 0XB9, 0X00, 0XAA, 0X00, 0XB6, 0X7A, 0X42);
        public static readonly Guid VideoProcAmpPropertyPage = new Guid(0X71F96464, 0X78F3, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
        public static readonly Guid CameraControlPropertyPage = new Guid(0X71F96465, 0X78F3, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
        public static readonly Guid AnalogVideoDecoderPropertyPage = new Guid(0X71F96466, 0X78F3, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
        public static readonly Guid VideoStreamConfigPropertyPage = new Guid(0X71F96467, 0X78F3, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
        public static readonly Guid ATSCNetworkPropertyPage = new Guid(0XE3444D16, 0X5AC4, 0X4386, 0X88, 0XDF, 0X13, 0XFD, 0X23, 0X0E, 0X1D, 0XDA);
        public static readonly Guid TVTunerFilterPropertyPage = new Guid(0X266EEE41, 0X6C63, 0X11CF, 0X8A, 0X03, 0X00, 0XAA, 0X00, 0X6E, 0XCB, 0X65);
        public static readonly Guid TVAudioFilterPropertyPage = new Guid(0X71F96463, 0X78F3, 0X11d0, 0XA1, 0X8C, 0X00, 0XA0, 0XC9, 0X11, 0X89, 0X56);
    }
    
    /// <summary>
    /// This list of Category GUIDs are used to identify the functionality of a BDA 
    /// filter in the NodeType member of the BDANODEDESCRIPTOR structure.  
    /// These GUIDs can be retrieved from an IBDANodeControl interface on a functional 
    /// node of the BDA filter     
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.guid.aspx"/>
    /// </summary>
    public sealed class BDANodeCategory
    {
        /// <summary>
        /// The private constructor blocks instances; the fields hold the node type GUIDs reported
        /// by BDA filters.
        /// </summary>
        private BDANodeCategory()
        { }
        /// <summary>
        /// RFTuner, QAMDemodulator, IPSink and EightVSBDemodulator share every group but the first,
        /// which runs 4C, 4D, 4E, 4F.
        /// </summary>
        public static readonly Guid RFTuner = new Guid(0X71985F4C, 0X1ca1, 0X11d3, 0X9c, 0XC8, 0X00, 0XC0, 0X4f, 0X79, 0X71, 0XE0);
        public static readonly Guid QAMDemodulator = new Guid(0X71985F4D, 0X1ca1, 0X11d3, 0X9c, 0XC8, 0X00, 0XC0, 0X4f, 0X79, 0X71, 0XE0);
        public static readonly Guid QPSKDemodulator = new Guid(0X6390C905, 0X27C1, 0X4D67, 0XbD, 0XB7, 0X77, 0XC5, 0X0D, 0X07, 0X93, 0X00);
        public static readonly Guid EightVSBDemodulator = new Guid(0X71985F4F, 0X1ca1, 0X11d3, 0X9c, 0XC8, 0X00, 0XC0, 0X4f, 0X79, 0X71, 0XE0);
        public static readonly Guid COFDMDemodulator = new Guid(0X2DAC6E05, 0XEDBE, 0X4B9C, 0Xb3, 0X87, 0X1b, 0X6f, 0Xad, 0X7d, 0X64, 0X95);
        public static readonly Guid OpenCablePod = new Guid(0X345812A0, 0XFB7C, 0X4790, 0XAA, 0X7E, 0XB1, 0XDB, 0X88, 0XAC, 0X19, 0XC9);
        public static readonly Guid CommonCAPod = new Guid(0XD83EF8FC, 0XF3B8, 0X45ab, 0X8B, 0X71, 0XEC, 0XF7, 0XC3, 0X39, 0XDE, 0XB4);
        public static readonly Guid PidFilter = new Guid(0XF5412789, 0XB0A0, 0X44E1, 0XAE, 0X4F, 0XEE, 0X99, 0X9B, 0X1B, 0X7F, 0XBE);
        public static readonly Guid IPSink = new Guid(0X71985F4E, 0X1ca1, 0X11d3, 0X9c, 0XC8, 0X00, 0XC0, 0X4f, 0X79, 0X71, 0XE0);
    }
}
