/*
 * Keeps a list of per-GPU, per-codec encoder limits (size range, size step, maximum frame rate),
 * stores it in an XML file under the application data folder, and picks which limit fits a
 * requested export. EncLimit turns one entry into an EncLimit element and back. EncodingConfig
 * holds the list: LoadConfig and AddLimit fill it, ClearAll empties it, and Save writes it under
 * an EncLimitRo root with AllGpus and VERSION attributes and an EncManager child. LoadConfig and
 * AddLimit both run each entry through IsValidEncLimit before storing it, so the lookup methods
 * only see entries that passed. Save writes nothing unless IsLoaded is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Windows;

namespace SelleVan.Common
{
    /// <summary>
    /// One encoder capability entry. bSupport above zero marks a supported encoder, and
    /// IsValidEncLimit uses it to decide whether the four size bounds must all be positive or must
    /// all be zero or less.
    /// </summary>
    public class EncLimit
    {
        public int bActiveMFT;
        public int bSupport;
        public long MaxWidth;
        public long MaxHeight;
        public long MinWidth;
        public long MinHeight;
        /// <summary>
        /// Zero means one fixed size: IsValidEncLimit then requires Max to equal Min in both
        /// directions, and IsAvailableResolution skips its step test.
        /// </summary>
        public long ResolutionStep;
        /// <summary>
        /// The maximum frame rate is kept as a fraction, so 60000 over 1001 stands for about 59.94
        /// frames per second.
        /// </summary>
        public uint MaxFrameRateNumerator;
        public uint MaxFrameRateDemomerator;

        /// <summary>
        /// Read from and written to the GUID attribute, not one named GPULuid, so that XML name
        /// must stay GUID for saved files to load back.
        /// </summary>
        public string GPULuid = "";
        public string GPUName = "";
        public string EncoderLuid="";

        public EncLimit(XElement element)
        {
            // Each attribute is read with a default of an empty string or 0. Any exception is
            // swallowed, so fields read before the failure keep their values and the rest keep
            // their initializers.
            try
            {
                this.GPULuid = element.GetAttribute("GUID", "");
                this.GPUName = element.GetAttribute("GPUName", "");
                this.EncoderLuid = element.GetAttribute("EncoderLuid", "");
                this.bActiveMFT = element.GetIntAttribute("bActiveMFT", 0);
                this.bSupport = element.GetIntAttribute("bSupport", 0);
                this.MaxWidth = element.GetLongAttribute("MaxWidth", 0);
                this.MaxHeight = element.GetLongAttribute("MaxHeight", 0);
                this.MinWidth = element.GetLongAttribute("MinWidth", 0);
                this.MinHeight = element.GetLongAttribute("MinHeight", 0);
                this.ResolutionStep = element.GetLongAttribute("ResolutionStep", 0);
                // The int is cast to uint in an unchecked context, so a negative stored value
                // wraps; for example, -1 becomes 4294967295.
                this.MaxFrameRateNumerator = (uint)element.GetIntAttribute("MaxFrameRateNumerator", 0);
                this.MaxFrameRateDemomerator = (uint)element.GetIntAttribute("MaxFrameRateDemomerator", 0);
            }
            catch { }
        }

        /// <summary>
        /// Builds an entry from values that are already parsed; AddLimit uses it. The arguments
        /// follow the field order.
        /// </summary>
        public EncLimit(string luid, string name, string encluid, int aMFT, int support ,long mwidth, long mheight, long miwidth, 
                        long miHeight, long resStep, uint mNumerator, uint mDemomerator)
        {
            this.GPULuid = luid;
            this.GPUName = name;
            this.EncoderLuid = encluid;
            this.bActiveMFT = aMFT;
            this.bSupport = support;
            this.MaxWidth = mwidth;
            this.MaxHeight = mheight;
            this.MinWidth = miwidth;
            this.MinHeight = miHeight;
            this.ResolutionStep = resStep;
            this.MaxFrameRateNumerator = mNumerator;
            this.MaxFrameRateDemomerator = mDemomerator;
        }

        /// <summary>
        /// Uses the same attribute names the XElement constructor reads, so LoadConfig can rebuild
        /// the entry from this node.
        /// </summary>
        public XElement SaveToNode()
        {
            try
            {
                // new XElement(XElement) copies the inner element, so the returned node is that
                // copy.
                XElement node = new XElement(new XElement("EncLimit",
                                new XAttribute("GUID", this.GPULuid),
                                new XAttribute("GPUName", this.GPUName),
                                new XAttribute("EncoderLuid", this.EncoderLuid),
                                new XAttribute("bActiveMFT", this.bActiveMFT),
                                new XAttribute("bSupport", this.bSupport),
                                new XAttribute("MaxWidth",this.MaxWidth),
                                new XAttribute("MaxHeight",this.MaxHeight),
                                new XAttribute("MinWidth",this.MinWidth),
                                new XAttribute("MinHeight",this.MinHeight),
                                new XAttribute("ResolutionStep",this.ResolutionStep),
                                new XAttribute("MaxFrameRateNumerator",this.MaxFrameRateNumerator),
                                new XAttribute("MaxFrameRateDemomerator",this.MaxFrameRateDemomerator)));
                return node;
            }
            catch (Exception e)
            {
                // On failure the exception is traced and an empty EncLimit element is returned
                // instead of null, so Save's projection always gets an element.
                NVTrace.ExceptionOutput(e);
            }
            return new XElement("EncLimit", "");
        }
    }

    public class EncodingConfig
    {
        /// <summary>
        /// Written as the ShutDown attribute of EncManager on Save; LoadConfig does not read it.
        /// </summary>
        public int ShutDown { get; set; }

        public bool IsLoaded { get; set; }

        /// <summary>
        /// Written as VERSION on save, and also the highest version IsSupportedXMLVersion accepts.
        /// </summary>
        private string _version = "1.0";
        /// <summary>
        /// List order is the search order in the lookup methods, so the first matching entry wins.
        /// </summary>
        private IList<EncLimit> encLimitsList = new List<EncLimit>() ;
        public string EncodingConfigXmlPath = AppData.AppDataFolder + "\\EncConfig.xml";
        /// <summary>
        /// Both strings must be non-empty before GetHardwareResolutionLimit or
        /// GetSoftwareResolutionLimit returns anything; GetEncoderString chooses between them.
        /// </summary>
        public string H264CodecString = "";
        public string H265CodecString = "";
        public string AllGPUNameString = "";

        /// <summary>
        /// Load returns true, so an object built this way can be saved.
        /// </summary>
        public EncodingConfig()
        {
            IsLoaded = Load();
        }

        public EncodingConfig(string path)
        {
            if (!File.Exists(path))
                return;

            IsLoaded = true;
        }

        private XmlDoc LoadEmbeddedResource(string resourceName)
        {
            XmlDoc doc = new XmlDoc();
            XmlReader reader = null;
            try
            {
                Assembly hostAssembly = Assembly.GetExecutingAssembly();
                using (Stream input = hostAssembly.GetManifestResourceStream(resourceName))
                {
                    reader = XmlReader.Create(input);
                    doc.Xml = XElement.Load(reader, LoadOptions.PreserveWhitespace);
                    if (doc.Xml != null)
                        doc.Namespace = doc.Xml.GetDefaultNamespace() ?? string.Empty;
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }


            return doc;

        }

        private bool Load()
        {
            return true;
        }

        private bool LoadFromPath(string path, bool isDefault = true, Func<XmlDoc, bool> callback = null)
        {
            XmlDoc doc = new XmlDoc(path);
            if (doc != null && doc.IsLoaded)
            {
                if (callback == null || callback(doc))
                {
                    if (IsSupportedXMLVersion(doc.Xml.Attribute("VERSION")))
                        return true;
                }                
            }
            return false;
        }
        /// <summary>
        /// Appends to the current list rather than replacing it, so a second call without ClearAll
        /// adds the entries twice. It returns false when the file is missing or its VERSION is not
        /// accepted. A file that does not load, or whose root is not EncLimitRo, still returns true
        /// and adds nothing.
        /// </summary>
        public bool LoadConfig()
        {
            if (encLimitsList == null || !File.Exists(EncodingConfigXmlPath))
                return false;
            
            XmlDoc doc = new XmlDoc(EncodingConfigXmlPath);
            if (doc != null && doc.IsLoaded && doc.Xml.Name == "EncLimitRo")
            {
                this.AllGPUNameString = doc.Xml.GetAttribute("AllGpus", "");
                // AllGpus is read before the version check, so a rejected file still updates
                // AllGPUNameString.
                if (!IsSupportedXMLVersion(doc.Xml.Attribute("VERSION")))
                    return false;

                foreach (XElement encElement in doc.GetElements("EncManager", "EncLimit"))
                {
                    EncLimit encLimit = CreateEncLimitFromElement(encElement);
                    // Entries that fail validation are dropped without notice.
                    if (encLimit != null && IsValidEncLimit(encLimit))
                        encLimitsList.Add(encLimit);
                }
            }

            return true;
        }

        public EncLimit CreateEncLimitFromElement(XElement encElement)
        {
            return new EncLimit(encElement);
        }

        public void ClearAll()
        {
            if(encLimitsList != null)
                encLimitsList.Clear();
        }
        /// <summary>
        /// Maps the native limits structure into an EncLimit, with the codec ID stored as
        /// EncoderLuid. It stores the entry only if IsValidEncLimit passes, and the return value
        /// tells the caller which happened. Duplicates are not checked.
        /// </summary>
        public bool AddLimit(MFEditing.EncLimits ecl, string GPUName)
        {
            EncLimit encLimit = new EncLimit(ecl.luid.ToString(),
                                             GPUName,
                                             ecl.codecID.ToString(), 
                                             ecl.bActiveMFT, 
                                             ecl.bSupport, 
                                             ecl.MaxWidth, 
                                             ecl.MaxHeight, 
                                             ecl.MinWidth, 
                                             ecl.MinHeight, 
                                             ecl.ResolutionStep, 
                                             ecl.Max_frameRate_numerator,
                                             ecl.Max_frameRate_denomerator);
            if (!IsValidEncLimit(encLimit))
                return false;
            encLimitsList.Add(encLimit);

            return true;
        }

        public bool Save()
        {
            // Returns false without writing when IsLoaded is false or GetSysDiskSpace reports less
            // than 5. Otherwise the whole file is rebuilt from the list.
            if (!IsLoaded || encLimitsList == null)
                return false;

            //do not save config when the disk has not enough sapce
            if (NativeMethods.GetSysDiskSpace() < 5)
                return false;

            // The query adds one SaveToNode child per list entry, in list order.
            XmlDoc doc = new XmlDoc(new XElement("EncLimitRo",
                                        new XAttribute("AllGpus", AllGPUNameString),
                                        new XAttribute("VERSION", _version),
                                        new XElement("EncManager",
                                            new XAttribute("ShutDown", ShutDown.ToString()),
                                            from container in encLimitsList
                                            select container.SaveToNode())));
            doc.Save(EncodingConfigXmlPath, false);

            return true;
        }

        /// <summary>
        /// A GPU name is required. A supported entry needs all four bounds positive, and an
        /// unsupported one needs all four at zero or below. A zero step needs Max equal to Min in
        /// both directions. Example: bSupport 1 with 1920x1080 max and 640x480 min fails with step
        /// 0 and passes with step 16.
        /// </summary>
        private bool IsValidEncLimit(EncLimit encLimit)
        {
            if (string.IsNullOrEmpty(encLimit.GPUName))
                return false;

            if (encLimit.bSupport > 0)
            {
                if (encLimit.MaxWidth <= 0 || encLimit.MaxHeight <= 0 || encLimit.MinWidth <= 0 || encLimit.MinHeight <= 0)
                {
                    return false;
                }
            }
            else
            {
                if (encLimit.MaxWidth > 0 || encLimit.MaxHeight > 0 || encLimit.MinWidth > 0 || encLimit.MinHeight > 0)
                {
                    return false;
                }
            }

            if (encLimit.ResolutionStep == 0)
            {
                if (encLimit.MaxWidth != encLimit.MinWidth || encLimit.MaxHeight != encLimit.MinHeight)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts versions from 1.0 up to _version inclusive, parsed with the invariant culture so
        /// a locale with a decimal comma gives the same result. A missing or non-numeric attribute
        /// is rejected. With _version "1.0", only values equal to 1.0 pass, such as "1.0" or
        /// "1.00".
        /// </summary>
        private bool IsSupportedXMLVersion(XAttribute versionAttribute)
        {
            float libraryVersion;
            float.TryParse(_version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out libraryVersion);

            float xmlVersion;
            if (versionAttribute != null && float.TryParse(versionAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out xmlVersion))
            {
                if (xmlVersion >= 1.0f && xmlVersion <= libraryVersion)
                    return true;
            }
            return false;
        }

        public string GetEncoderString(string curEncoder)
        {
            // The match is case-sensitive; any other value, including null, falls back to
            // H264CodecString.
            if (curEncoder == "H.265" || curEncoder == "H265" || curEncoder == "HEVC")
                return H265CodecString;
            else
                return H264CodecString;
        }

        /// <summary>
        /// Compares the requested rate with the entry's maximum as doubles and allows 0.001 over.
        /// For example, 60/1 against 60000/1001 (about 59.94) is about 0.06 over, so the result is
        /// false. A zero denominator on either side returns false before any division.
        /// </summary>
        public bool IsAvailableFramerate(EncLimit encLimit, uint fNumer, uint fDemo)
        {
            if (encLimit == null)
                return false;
            if (encLimit.MaxFrameRateDemomerator == 0 || fDemo == 0)
                return false;

            double fl = 1.0 * encLimit.MaxFrameRateNumerator / encLimit.MaxFrameRateDemomerator;
            double flsc = 1.0 * fNumer / fDemo;

            if ((flsc - fl) > 0.001)
                return false;

            return true;
        }

        public bool IsAvailableResolution(EncLimit encLimit, int width, int height, uint fNumer, uint fDemo)
        {
            if (encLimit == null)
                return false;

            // Both dimensions must lie within Min..Max inclusive, and when a step is set each must
            // be Min plus a multiple of it. For example, with Min 640 and step 16, width 1920
            // gives 1280 % 16 = 0 and is accepted, while 1921 is rejected.
            if (width > encLimit.MaxWidth || height > encLimit.MaxHeight)
                return false;

            if (height < encLimit.MinHeight || width < encLimit.MinWidth)
                return false;

            if (encLimit.ResolutionStep != 0 && (width - encLimit.MinWidth) % encLimit.ResolutionStep != 0)
                return false;

            if (encLimit.ResolutionStep != 0 && (height - encLimit.MinHeight) % encLimit.ResolutionStep != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Any zero input returns null. Otherwise four passes run over the list, and with
        /// forceSoftware each pass skips entries not named SOFTWARE. Pass one takes the first entry
        /// that fits the size and whose maximum rate is above the request. Pass two takes the
        /// fitting entry with the highest maximum rate. Pass three takes the largest-area entry
        /// among those above the requested rate. Pass four takes the largest area plus rate over
        /// the whole list.
        /// </summary>
        public EncLimit GetProperExportLimit(uint width, uint height, uint fNumer, uint fDemo, bool forceSoftware = false)
        {
            if (width == 0 || height == 0 || fNumer == 0 || fDemo == 0)
                return null;

            EncLimit enc = null;
            double framerate = fNumer * 1.0 / fDemo;

            //looking for propor hardware limit
            foreach (EncLimit encLimit in encLimitsList)
            {
                if (forceSoftware && encLimit.GPUName != "SOFTWARE")
                    continue;

                // This division is integer division on uints, so 60000/1001 gives 59. Entries whose
                // denominator is 0 are skipped here.
                if (encLimit.MaxFrameRateDemomerator != 0 && encLimit.MaxWidth >= width && encLimit.MaxHeight >= height && encLimit.MaxFrameRateNumerator / encLimit.MaxFrameRateDemomerator - framerate > 0.00001)
                {
                    // Returns the first such entry in list order, not the closest fit.
                    enc = encLimit;
                    return enc;
                }
            }

            //select a limit match resolution first, ignore frame rate
            IList<EncLimit> resolutionSel = new List<EncLimit>();
            foreach (EncLimit encLimit in encLimitsList)
            {
                if (forceSoftware && encLimit.GPUName != "SOFTWARE")
                    continue;

                if (encLimit.MaxWidth >= width && encLimit.MaxHeight >= height)
                {
                    resolutionSel.Add(encLimit);
                }
            }

            if (resolutionSel.Count > 0)
            {
                // Pass one needs the maximum to be strictly greater, so an entry capped at 30/1
                // never matches a 30/1 request there, but it can still be chosen here.
                enc = resolutionSel.OrderByDescending(fr => fr.MaxFrameRateNumerator * 1.0 / fr.MaxFrameRateDemomerator).First();
                return enc;
            }

            //select by framerate
            IList<EncLimit> framerateSel = new List<EncLimit>();
            foreach (EncLimit encLimit in encLimitsList)
            {
                if (forceSoftware && encLimit.GPUName != "SOFTWARE")
                    continue;

                // Every entry considered here is too small for the requested size, because pass
                // two would otherwise have returned.
                if (encLimit.MaxFrameRateNumerator * 1.0 / encLimit.MaxFrameRateDemomerator - framerate > 0.00001)
                {
                    framerateSel.Add(encLimit);
                }
            }

            if (framerateSel.Count > 0)
            {
                enc = framerateSel.OrderByDescending(fr => fr.MaxWidth * fr.MaxHeight).First();
                return enc;
            }

            //we only remain the largest one
            enc = encLimitsList.OrderByDescending(resel =>  resel.MaxWidth * resel.MaxHeight + resel.MaxFrameRateNumerator * 1.0 / resel.MaxFrameRateDemomerator).FirstOrDefault();
            if (forceSoftware && enc != null && enc.GPUName != "SOFTWARE")
                return null;
            return enc;
        }

        /// <summary>
        /// Matches on either LUID or GPU name, together with an EncoderLuid equal to Codec. The
        /// first match in list order is returned; null comes back if nothing matches or the match
        /// fails validation.
        /// </summary>
        public EncLimit GetHardwareResolutionLimit(string Codec, string gpuName,string gpuLUID = "")
        {
            if (string.IsNullOrEmpty(H264CodecString) || string.IsNullOrEmpty(H265CodecString))
                return null;

            EncLimit enLimitnRet = null;

            IEnumerable<EncLimit> encLimitsList_Hardware = from el in encLimitsList
                                                           where ((el.GPULuid == gpuLUID || el.GPUName == gpuName) && el.EncoderLuid == Codec)
                                                           select el;
            if (encLimitsList_Hardware != null && encLimitsList_Hardware.Count() > 0)
            {
                enLimitnRet = encLimitsList_Hardware.ElementAt(0);
                if (!IsValidEncLimit(enLimitnRet))
                    return null;
            }

            return enLimitnRet;
        }

        public EncLimit GetSoftwareResolutionLimit(string Codec, string gpuName)
        {
            EncLimit enLimitnRet = null;
            if (string.IsNullOrEmpty(H264CodecString) || string.IsNullOrEmpty(H265CodecString))
                return null;

            // Like the hardware lookup, but matches on GPU name only; the query is turned into a
            // list before counting.
            IEnumerable<EncLimit> encLimitsList_SW = (from el in encLimitsList
                                                     where (el.GPUName == gpuName && el.EncoderLuid == Codec)
                                                     select el).ToList();
            if (encLimitsList_SW != null && encLimitsList_SW.Count() > 0)
            {
                enLimitnRet = encLimitsList_SW.ElementAt(0);
                if (!IsValidEncLimit(enLimitnRet))
                    return null;
            }

            return enLimitnRet;
        }

        public int GetCount()
        {
            if (encLimitsList != null)
                return encLimitsList.Count;
            return 0;
        }
    }
}
