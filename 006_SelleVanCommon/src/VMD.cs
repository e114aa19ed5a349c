using System;
using System.Windows;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;

namespace SelleVan.Common
{
    /// <summary>
    /// Wraps a string and compares by ordinal string equality, not by reference.
    /// </summary>
    public class VMDMetaString
    {
        string value;

        //Summary:
        //   Format and return the value to string
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDMetaString()
        {
        }

        //
        // Summary:
        //     Format a string stream to VMDMetaString
        //
        // Parameters:
        //   str:
        //     String that about to format
        //
        // Return:
        //     A VMDMetaString object that initialized with string
        public static VMDMetaString FromString(string str)
        {
            return new VMDMetaString
            {
                value = str
            };
        }

        public override string ToString()
        {
            // A null value is never replaced here, so FromString(null) gives a null
            // display string.
            return this.value;
        }

        /// <summary>
        /// This class overrides == without Equals or GetHashCode, so collections and dictionaries
        /// still compare by reference.
        /// </summary>
        public static bool operator ==(VMDMetaString lhs, VMDMetaString rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDMetaString lhs, VMDMetaString rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent a aspect ratio in VMD file.
    public class VMDAspectRatio
    {
        double value;

        //
        // Summary:
        //     Get double value of aspect ratio
        //
        // Return:
        //    Double value of AspectRatio
        public double DoubleValue
        {
            get
            {
                return this.value;
            }
        }

        //
        // Summary:
        //     Get display string of VMDAspectRatio
        //
        //Return:
        //    Display string of VMDAspectRatio
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        //
        // Summary:
        //     Check whether current VMDAspectRatio is nearly 4:3
        //
        //Return:
        //    Indicate whether current VMDAspectRatio is 4:3
        public bool Is4x3
        {
            get
            {
                // The tolerance comes from DoubleUtilities.AreClose. A ratio computed from pixels,
                // such as 720/540, can still match 4:3 if it falls within that tolerance.
                return DoubleUtilities.AreClose(this.value, 4.0 / 3);
            }
        }

        //
        // Summary:
        //     Check whether current VMDAspectRatio is nearly 16:9
        //
        //Return:
        //    Indicate whether current VMDAspectRatio is 16:9
        public bool Is16x9
        {
            get
            {
                return DoubleUtilities.AreClose(this.value, 16.0 / 9);
            }
        }



        //
        // Summary:
        //     Check whether current VMDAspectRatio is nearly 9:16
        //
        //Return:
        //    Indicate whether current VMDAspectRatio is 9:16
        public bool Is9x16
        {
            get
            {
                // Unlike the other ratio checks, this uses AreMoreClose, so the result for a
                // near-9:16 value can differ from the AreClose checks.
                return DoubleUtilities.AreMoreClose(this.value, 9.0 / 16);
            }
        }

        //
        // Summary:
        //     Check whether current VMDAspectRatio is 2:1
        //
        //Return:
        //    Indicate whether current VMDAspectRatio is 2:1
        public bool Is2x1
        {
            get
            {
                return DoubleUtilities.AreClose(this.value, 2.0 / 1);
            }
        }

        //
        // Summary:
        //     Check whether current VMDAspectRatio is 2.21:1
        //
        //Return:
        //    Indicate whether current VMDAspectRatio is 2.21:1
        public bool Is221x100
        {
            get
            {
                return DoubleUtilities.AreClose(this.value, 2.21 / 1);
            }
        }

        //
        // Summary:
        //     Check whether current VMDAspectRatio is a standard
        //
        // Return:
        //      Indicate whether current VMDAspectRatio is a standard
        public bool IsStandard
        {
            get
            {
                // Only 4:3 and 16:9 count as standard; 2:1, 2.21:1 and 9:16 do not.
                return (this.Is4x3 || this.Is16x9);
            }
        }

        /// <summary>
        /// The threshold is the midpoint of 4:3 and 16:9: (1.7778 + 1.3333) / 2 ≈ 1.5556. Ratios
        /// above it count as widescreen, so 2:1 and 2.21:1 are true and 9:16 is false. The exact
        /// 4:3 and 16:9 checks run first so that near-matches are settled before the threshold
        /// test.
        /// </summary>
        public bool IsWildScreen
        {
            get
            {
                if (this.Is4x3)
                {
                    return false;
                }
                else if(this.Is16x9)
                {
                    return true;
                }
                else if (this.value > ((double)16/9 + (double)4/3)/2)
                {
                    return true;
                }
                else 
                {
                    return false;
                }
            }
        }

        private VMDAspectRatio()
        {
        }

        //
        // Summary:
        //     Format a double stream to VMDAspectRatio
        //
        // Parameters:
        //   aspectRatio:
        //     Aspect ratio that about to format
        //
        // Return:
        //     A VMDAspectRatio object that initialized with double value
        public static VMDAspectRatio FromDouble(double aspectRatio)
        {
            return new VMDAspectRatio
            {
                value = aspectRatio
            };
        }

        //
        // Summary:
        //     Format a string stream to VMDAspectRatio
        //
        // Parameters:
        //   aspectRatio:
        //     Aspect ratio that about to format
        //
        // Return:
        //     A VMDAspectRatio object that initialized with string value
        public static VMDAspectRatio FromString(string aspectRatio)
        {
            // Parses with the invariant culture, so "1.778" reads the same whatever the
            // machine's decimal separator. Null parses to 0 and non-numeric text throws.
            return new VMDAspectRatio
            {
                value = Convert.ToDouble(aspectRatio, CultureInfo.InvariantCulture)
            };
        }

        //
        // Summary:
        //     Format aspect ratio to 4:3
        public static VMDAspectRatio From4x3()
        {
            return new VMDAspectRatio
            {
                value = 4.0 / 3
            };
        }

        //
        // Summary:
        //     Format aspect ratio to 16:9
        public static VMDAspectRatio From16x9()
        {
            return new VMDAspectRatio
            {
                value = 16.0 / 9
            };
        }
        //
        // Summary:
        //     Format aspect ratio to 9:16
        public static VMDAspectRatio From9x16()
        {
            return new VMDAspectRatio
            {
                value = 9.0 / 16
            };
        }
        //
        // Summary:
        //     Format a AspectRatio stream to VMDAspectRatio
        //
        // Parameters:
        //   aspectRatio:
        //     Aspect ratio that about to format
        //
        // Return:
        //     A VMDAspectRatio object that initialized with AspectRatio in A3 API level
        public static VMDAspectRatio FromAspectRatio(AspectRatio aspectRatio)
        {
            // Custom maps to 1.0. An enum value that is not listed keeps -1.0, which ToAspectRatio
            // turns back into Custom.
            double value = -1.0;
            switch (aspectRatio)
            {
                case AspectRatio.AR_16_9:
                    value = 16.0 / 9;
                    break;
                case AspectRatio.AR_4_3:
                    value = 4.0 / 3;
                    break;
                case AspectRatio.AR_2_1:
                    value = 2.0 / 1;
                    break;
                case AspectRatio.AR_221x100:
                    value = 2.21 / 1;
                    break;
                case AspectRatio.AR_9_16:
                    value = 9.0 / 16;
                    break;
                case AspectRatio.Custom:
                    value = 1.0;
                    break;
            }
            return VMDAspectRatio.FromDouble(value);
        }

        //
        //Summary:
        //    Convert VMDAspectRatio to AspectRatio in A3 API level
        //
        //Return:
        //    A AspectRatio in A3 api level initiliazed with current VMDAspectRatio object
        public AspectRatio ToAspectRatio()
        {
            // The order matters only if tolerances overlap. 2:1 and 2.21:1 differ by 0.21, and
            // Custom is the fallback for anything that matches none of these.
            if (this.Is4x3)
            {
                return AspectRatio.AR_4_3;
            }
            else if (this.Is16x9)
            {
                return AspectRatio.AR_16_9;
            }
            else if (this.Is2x1)
            {
                return AspectRatio.AR_2_1;
            }
            else if (this.Is221x100)
            {
                return AspectRatio.AR_221x100;
            }
            else if (this.Is9x16)
            {
                return AspectRatio.AR_9_16;
            }
            else
            {
                return AspectRatio.Custom;
            }
        }

        //
        // Summary:
        //     Get size value of AspectRatio
        //
        // Return:
        //     Size value of AspectRatio
        public Size ToSize()
        {
            // 9:16 is not mapped here, so portrait ratios return Size.Empty just like custom ones.
            // This Size comes from System.Windows, not System.Drawing.
            if (this.Is4x3)
            {
                return new Size(4, 3);
            }
            if (this.Is16x9)
            {
                return new Size(16, 9);
            }
            if (this.Is2x1)
            {
                return new Size(2, 1);
            }
            if (this.Is221x100)
            {
                return new Size(221, 100);
            }

            return Size.Empty;
        }

        //
        // Summary:
        //     Get the list of valid VMDAspectRatio
        //
        // Return:
        //     The list of valid VMDAspectRatio
        public static List<VMDAspectRatio> ValidList
        {
            get
            {
                // Builds a new list on every get, so callers may modify it freely without
                // affecting others.
                return new List<VMDAspectRatio>
                {
                    VMDAspectRatio.FromDouble(4.0 / 3),
                    VMDAspectRatio.FromDouble(16.0 / 9),
                };
            }
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDAspectRatio lhs, VMDAspectRatio rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // Equality is tolerant, so a == b and b == c do not imply a == c.
            return DoubleUtilities.AreClose(lhs.value, rhs.value);
        }

        public static bool operator !=(VMDAspectRatio lhs, VMDAspectRatio rhs)
        {
            return (!(lhs == rhs));
        }

    }

    //
    // Summary:
    //     Represent frame rate in VMD file level
    public class VMDFrameRate
    {
        double value;

        //
        // Summary:
        //     Get value of VMDFrameRate
        //
        // Return:
        // Value of VMDFrameRate
        public double DoubleValue
        {
            get
            {
                return this.value;
            }
        }

        //
        // Summary:
        //     Get display string of VMDFrameRate
        //
        // Return:
        //     Display string of VMDFrameRate
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        //
        // Summary:
        //     Check whether current VMDFrameRate is a standard
        //
        // Return:
        //     Indicate whether current VMDFrameRate is a standard
        public bool IsStandard
        {
            get
            {
                // The literal values are compared against a value already rounded to 3 decimals,
                // so 29.97002997 is stored as 29.97 and matches.
                return (DoubleUtilities.AreClose(23.976, this.value)
                    || DoubleUtilities.AreClose(24, this.value)
                    || DoubleUtilities.AreClose(25, this.value)
                    || DoubleUtilities.AreClose(29.97, this.value)
                    || DoubleUtilities.AreClose(50, this.value)
                    || DoubleUtilities.AreClose(59.94, this.value));
            }
        }

        //
        // Summary:
        //     Check whether current VMDFrameRate is 24p
        //
        // Return:
        //     Indicate whether current VMDFrameRate is 24p
        public bool Is24p
        {
            get
            {
                return (DoubleUtilities.AreClose(23.976, this.value)
                    || DoubleUtilities.AreClose(24, this.value));
            }
        }

        //
        // Summary:
        //     Check whether current VMDFrameRate is 50/60i
        //
        // Return:
        //     Indicate whether current VMDFrameRate is 50/60i
        public bool Is5060i
        {
            get
            {
                return (DoubleUtilities.AreClose(25, this.value)
                    || DoubleUtilities.AreClose(29.97, this.value));
            }
        }

        //
        // Summary:
        //     Check whether current VMDFrameRate is 50/60p
        //
        // Return:
        //     Indicate whether current VMDFrameRate is 50/60p
        public bool Is5060p
        {
            get
            {
                return (DoubleUtilities.AreClose(50, this.value)
                    || DoubleUtilities.AreClose(59.94, this.value));
            }
        }

        private VMDFrameRate()
        {
        }

        //
        // Summary:
        //     Format a double stream to VMDFrameRate
        //
        // Parameters:
        //   frameRate:
        //     Frame rate which to be formated
        //
        // Return:
        //     A VMDFrameRate object that initialized with double value
        public static VMDFrameRate FromDouble(double frameRate)
        {
            return new VMDFrameRate
            {
                // round the frame rate to avoid crash
                // refer to http://msdn.microsoft.com/en-us/library/zy06z19c.aspx
                value = Math.Round(frameRate, 3)
            };
        }

        //
        // Summary:
        //     Format a string stream to VMDFrameRate
        //
        // Parameters:
        //   frameRate:
        //     Frame rate that about to format
        //
        // Return:
        //     A VMDFrameRate object that initialized with string value
        public static VMDFrameRate FromString(string frameRate)
        {
            return new VMDFrameRate
            {
                value = Math.Round(Convert.ToDouble(frameRate, CultureInfo.InvariantCulture), 3)
            };
        }

        //
        // Summary:
        //     Format a FrameRate stream to VMDFrameRate
        //
        // Parameters:
        //   frameRate:
        //     Frame rate that about to format
        //   realFrameRate:
        //     Real frame rate which is only used when frameRate equals Custom.
        //
        // Return:
        //     A VMDFrameRate object that initialized with FrameRate in A3 API level and realFrameRate
        public static VMDFrameRate FromFrameRate(FrameRate frameRate, double realFrameRate)
        {
            // Any enum value that is not listed, not just Custom, falls through to realFrameRate,
            // so the -1.0 default is always overwritten.
            double value = -1.0;
            switch (frameRate)
            {
                case FrameRate.FR_23_976:
                    value = 23.976;
                    break;
                case FrameRate.FR_24:
                    value = 24;
                    break;
                case FrameRate.FR_25:
                    value = 25;
                    break;
                case FrameRate.FR_29_97:
                    value = 29.97;
                    break;
                case FrameRate.FR_50:
                    value = 50;
                    break;
                case FrameRate.FR_59_94:
                    value = 59.94;
                    break;
                case FrameRate.Custom:
                default:
                    value = realFrameRate;
                    break;
            }
            return VMDFrameRate.FromDouble(value);
        }

        //
        // Summary:
        //     Get the list of valid VMDFrameRate
        //
        // Return:
        //     The list of valid VMDFrameRate
        public static List<VMDFrameRate> StandardList
        {
            get
            {
                return new List<VMDFrameRate>
                {
                    VMDFrameRate.FromDouble(23.976),
                    VMDFrameRate.FromDouble(24),
                    VMDFrameRate.FromDouble(25),
                    VMDFrameRate.FromDouble(29.97),
                    VMDFrameRate.FromDouble(50),
                    VMDFrameRate.FromDouble(59.94),
                };
            }
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDFrameRate lhs, VMDFrameRate rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // Frame-rate equality uses AreMoreClose, not AreClose, unlike the standard checks
            // above.
            return DoubleUtilities.AreMoreClose(lhs.value, rhs.value);
        }

        public static bool operator !=(VMDFrameRate lhs, VMDFrameRate rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent frame struct in VMD file.
    public class VMDFrameStruct
    {
        //
        // Summary:
        // Value = 0, progressive. 
        // Value > 0, interlaced.
        // Value < 0, unknown. 
        Int32 _value;

        //
        // Summary:
        //     Check whether current VMDFrameStruct is interlaced
        //
        // Return:
        //     Indicate whether current VMDFrameStruct is interlaced
        public bool IsInterlaced
        {
            get
            {
                // The sign of the stored value is the whole encoding: any positive number means
                // interlaced, not only 1.
                return (this._value > 0);
            }
        }

        //
        // Summary:
        //     Check whether current VMDFrameStruct is progressive
        //
        // Return:
        //     Indicate whether current VMDFrameStruct is progressive
        public bool IsProgressive
        {
            get
            {
                return (0 == this._value);
            }
        }

        //
        // Summary:
        //     Check whether current VMDFrameStruct is unkown
        //
        // Return:
        //     Indicate whether current VMDFrameStruct is unknown
        public bool IsUnkonwn
        {
            get
            {
                return (this._value < 0);
            }
        }

        //
        // Summary:
        //     Get display string of VMDFrameStruct
        //
        // Return:
        //     Display string of VMDFrameStruct
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDFrameStruct()
        {
        }

        //
        // Summary:
        //     Format a int value stream to VMDFrameStruct
        //
        // Parameters:
        //   value:
        //     Value corresponding to VMDFrameStruct
        //
        // Return:
        //     A VMDFrameStruct object that initialized with int value
        public static VMDFrameStruct FromInt(int value)
        {
            return new VMDFrameStruct
            {
                _value = value
            };
        }

        //
        // Summary:
        //     Format a FrameStruct stream to VMDFrameStruct
        //
        // Parameters:
        //   frameStruct:
        //     Value corresponding to VMDFrameStruct
        //
        // Return:
        //     A VMDFrameStruct object that initialized with FrameStruct in A3 API level
        public static VMDFrameStruct FromFrameStruct(FrameStruct frameStruct)
        {
            // Unknown and any unlisted enum value keep -1, which reads back as unknown.
            int value = -1;
            switch (frameStruct)
            {
                case FrameStruct.Progressive:
                    value = 0;
                    break;
                case FrameStruct.Interlaced:  
                    value = 1;
                    break;
                case FrameStruct.Unknown:
                    break;
            }
            return VMDFrameStruct.FromInt(value);
        }

        //
        // Summary:
        //     Get the list of valid VMDFrameStruct
        //
        // Return:
        //     The list of valid VMDFrameStruct
        public static List<VMDFrameStruct> ValidList
        {
            get
            {
                // A new list is built on each get. Unlike the sample format list, it includes the
                // unknown value -1.
                return new List<VMDFrameStruct>
                {
                    VMDFrameStruct.FromInt(0),
                    VMDFrameStruct.FromInt(1),
                    VMDFrameStruct.FromInt(-1),
                };
            }
        }

        //
        // Summary:
        //     Convert VMDFrameStruct to FrameStruct in A3 API level
        //
        // Return:
        //     A FrameStruct in A3 api level initiliazed with current VMDFrameStruct object
        public FrameStruct ToFrameStruct()
        {
            if (this.IsInterlaced)
            {
                return FrameStruct.Interlaced;
            }
            else if (this.IsProgressive)
            {
                return FrameStruct.Progressive;
            }
            else
            {
                return FrameStruct.Unknown;
            }
        }

        public override string ToString()
        {
            if (this.IsInterlaced)
            {
                return "Interlaced";
            }
            else if (this.IsProgressive)
            {
                return "Progressive";
            }
            else 
            {
                return "Unknown";
            }
        }

        public static bool operator ==(VMDFrameStruct lhs, VMDFrameStruct rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // Compares the raw integers, so 1 and 2 are unequal even though both read as
            // interlaced.
            return (lhs._value == rhs._value);
        }

        public static bool operator !=(VMDFrameStruct lhs, VMDFrameStruct rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent sample format in VMD file.
    public class VMDSampleFormat
    {
        //
        // Summary:
        // Value = 0, PAL. 
        // Value > 0, NTSC.
        // Value > 1, CUSTOM. 
        // Value < 0, SECAM.
        int value;

        //
        // Summary:
        //     Check whether current VMDSampleFormat is PAL
        //
        // Return:
        //     Indicate whether current VMDSampleFormat is PAL
        public bool IsPAL
        {
            get
            {
                return (0 == this.value);
            }
        }

        //
        // Summary:
        //     Check whether current VMDSampleFormat is NTSC
        //
        // Return:
        //     Indicate whether current VMDSampleFormat is NTSC
        public bool IsNTSC
        {
            get
            {
                // Also true for CUSTOM (value 2), so callers must check IsCUSTOM before IsNTSC to
                // tell them apart.
                return (this.value > 0);
            }
        }
        //
        // Summary:
        //     Check whether current VMDSampleFormat is CUSTOM
        //
        // Return:
        //     Indicate whether current VMDSampleFormat is CUSTOM
        public bool IsCUSTOM
        {
            get
            {
                return (this.value > 1);
            }
        }

        //
        // Summary:
        //     Check whether current VMDSampleFormat is SECAM
        //
        // Return:
        //     Indicate whether current VMDSampleFormat is SECAM
        public bool IsSECAM
        {
            get
            {
                return (this.value < 0);
            }
        }

        //
        // Summary:
        //     Get display string of VMDSampleFormat
        //
        // Return:
        //     Display string of VMDSampleFormat
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDSampleFormat()
        {
        }

        //
        // Summary:
        //     Format a string value stream to VMDSampleFormat
        //
        // Parameters:
        //   sampleFormat:
        //     Value corresponding to VMDSampleFormat
        //
        // Return:
        //     A VMDSampleFormat object that initialized with string value
        public static VMDSampleFormat FromString(string sampleFormat)
        {
            if (null == sampleFormat)
            {
                // Null means PAL, so an unset sample format is treated as PAL rather than unknown.
                return new VMDSampleFormat
                {
                    value = 0
                };
            }

            // Matching ignores case through ToUpper. Any unrecognised text, including an empty
            // string, also falls back to PAL (0).
            int value = 0;
            if (sampleFormat.ToUpper().Equals("PAL"))
            {
                value = 0;
            }
            else if (sampleFormat.ToUpper().Equals("NTSC"))
            {
                value = 1;
            }
            else if (sampleFormat.ToUpper().Equals("CUSTOM"))
            {
                value = 2;
            }
            else if (sampleFormat.ToUpper().Equals("SECAM"))
            {
                value = -1;
            }
            return new VMDSampleFormat
            {
                value = value
            };
        }

        //
        // Summary:
        //     Format PAL to VMDSampleFormat
        //
        // Return:
        //     A VMDSampleFormat object for PAL
        public static VMDSampleFormat FromPAL()
        {
            return new VMDSampleFormat
            {
                value = 0
            };
        }

        //
        // Summary:
        //     Format NTSC to VMDSampleFormat
        //
        // Return:
        //     A VMDSampleFormat object for NTSC
        public static VMDSampleFormat FromNTSC()
        {
            return new VMDSampleFormat
            {
                value = 1
            };
        }

        //
        // Summary:
        //     Format CUSTOM to VMDSampleFormat
        //
        // Return:
        //     A VMDSampleFormat object for CUSTOM
        public static VMDSampleFormat FromCUSTOM()
        {
            return new VMDSampleFormat
            {
                value = 2
            };
        }

        //
        // Summary:
        //     Format a SampleFormat stream to VMDSampleFormat
        //
        // Parameters:
        //   sampleFormat:
        //     Value corresponding to VMDSampleFormat
        //
        // Return:
        //     A VMDSampleFormat object that initialized with SampleFormat in A3 API level
        public static VMDSampleFormat FromSampleFormat(SampleFormat sampleFormat)
        {
            // An enum value that is not listed leaves null, which FromString turns into PAL.
            string value = null;
            switch (sampleFormat)
            {
                case SampleFormat.PAL:
                    value = "PAL";
                    break;
                case SampleFormat.NTSC:
                    value = "NTSC";
                    break;
                case SampleFormat.SECAM:  
                    value = "SECAM";
                    break;
                case SampleFormat.CUSTOM:
                    value = "CUSTOM";
                    break;
            }
            return VMDSampleFormat.FromString(value);
        }

        //
        // Summary:
        //     Convert VMDSampleFormat to SampleFormat in A3 API level
        //
        // Return:
        //     A SampleFormat in A3 api level initiliazed with current VMDSampleFormat object
        public SampleFormat ToSampleFormat()
        {
            switch (this.value)
            {
                case 0:
                    return SampleFormat.PAL;
                case 1:
                    return SampleFormat.NTSC;
                case 2:
                    return SampleFormat.CUSTOM;
                case -1:
                    return SampleFormat.SECAM;
                default:
                    // Only reachable through FromInt-style values outside -1..2, which this class
                    // cannot create, because every factory produces 0, 1, 2 or -1.
                    return SampleFormat.Unknow;
            }
        }

        //
        // Summary:
        //     Get the list of valid VMDSampleFormat
        //
        // Return:
        //     The list of valid VMDSampleFormat
        public static List<VMDSampleFormat> ValidList
        {
            get
            {
                // CUSTOM is not listed as valid even though FromCUSTOM exists.
                return new List<VMDSampleFormat>
                {
                    VMDSampleFormat.FromString("PAL"),
                    VMDSampleFormat.FromString("NTSC"),
                    VMDSampleFormat.FromString("SECAM"),
                };
            }
        }

        public override string ToString()
        {
            // CUSTOM is tested before NTSC because IsNTSC is also true for value 2. Swapping the
            // two branches would print "NTSC" for custom formats.
            if (this.IsPAL)
            {
                return "PAL";
            }
            else if (this.IsCUSTOM)
            {
                return "CUSTOM";
            }
            else if(this.IsNTSC)
            {
                return "NTSC";
            }
            else 
            {
                return "SECAM";
            }
        }

        public static bool operator ==(VMDSampleFormat lhs, VMDSampleFormat rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDSampleFormat lhs, VMDSampleFormat rhs)
        {
            return ( !(lhs == rhs) );
        }
    }

    //
    // Summary:
    //     Represent stream format in VMD file.
    public class VMDStreamFormat
    {
        string value;

        //
        // Summary:
        //     Get display string of VMDStreamFormat
        //
        // Return:
        //     Display string of VMDStreamFormat
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDStreamFormat()
        {
        }

        //
        // Summary:
        //     Format a string value stream to VMDStreamFormat
        //
        // Parameters:
        //   streamFormat:
        //     Value corresponding to VMDStreamFormat
        //
        // Return:
        //     A VMDStreamFormat object that initialized with string value
        public static VMDStreamFormat FromString(string streamFormat)
        {
            return new VMDStreamFormat
            {
                value = null != streamFormat ? streamFormat : String.Empty,
            };
        }

        public override string ToString()
        {
            return this.value;
        }

        public static bool operator ==(VMDStreamFormat lhs, VMDStreamFormat rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDStreamFormat lhs, VMDStreamFormat rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent a number of Audio channel in VMD file.
    public class VMDAudioChannel
    {
        //
        // Summary:
        // Number of audio channel
        int value;

        //
        // Summary:
        //     Get the number of audio channel
        //
        // Return:
        //     The number of audio channel
        public int NumOfChannel
        {
            get
            {
                return this.value;
            }
        }

        //
        // Summary:
        //     Get display string of VMDAudioChannel
        //
        // Return:
        //     Display string of VMDAudioChannel
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDAudioChannel()
        {
        }

        //
        // Summary:
        //     Format a int value stream to VMDAudioChannel
        //
        // Parameters:
        //   numOfChannel:
        //     Number of audio channel
        //
        // Return:
        //     A VMDAudioChannel object that initialized with int value
        public static VMDAudioChannel FromInt(int numOfChannel)
        {
            return new VMDAudioChannel
            {
                value = numOfChannel
            };
        }

        //
        // Summary:
        //     Format a AudioChannel stream to VMDAudioChannel
        //
        // Parameters:
        //   audioChannel:
        //     Audio channel that about to format
        //
        // Return:
        //     A VMDAudioChannel object that initialized with AudioChannel in A3 API level
        public static VMDAudioChannel FromAudioChannel(AudioChannel audioChannel)
        {
            // An unlisted channel layout maps to 0 channels.
            int value = 0;
            switch (audioChannel)
            {
                case AudioChannel.Mono:
                    value = 1;
                    break;
                case AudioChannel.Stereo:
                    value = 2;
                    break;
                case AudioChannel.CH_3:
                    value = 3;
                    break;
                case AudioChannel.CH_4_0:
                    value = 4;
                    break;
                case AudioChannel.CH_5_0:
                    value = 5;
                    break;
                case AudioChannel.CH_5_1:
                    value = 6;
                    break;
            }
            return VMDAudioChannel.FromInt(value);
        }

        //
        // Summary:
        //     Convert VMDAudioChannel to AudioChannel in A3 API level
        //
        // Return:
        //     A AudioChannel in A3 api level initiliazed with current VMDAudioChannel object
        public AudioChannel ToAudioChannel()
        {
            switch (this.NumOfChannel)
            {
                case 1:
                    return AudioChannel.Mono;
                case 2:
                    return AudioChannel.Stereo;
                case 3:
                    return AudioChannel.CH_3;
                case 4:
                    return AudioChannel.CH_4_0;
                case 5:
                    return AudioChannel.CH_5_0;
                case 6:
                    return AudioChannel.CH_5_1;
                default:
                    // Any count outside 1..6, including the 0 produced for unlisted layouts, reads
                    // back as Stereo, so round trips are not lossless.
                    return AudioChannel.Stereo;

            }
        }
    

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDAudioChannel lhs, VMDAudioChannel rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDAudioChannel lhs, VMDAudioChannel rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent resolution in VMD file
    public class VMDResolution
    {
        //
        //Summary:
        //  Resolution width
        int width;

        //
        //Summary:
        //  Resolution height
        int height;

        //
        //Summary:
        //Get resolution width
        //
        //Return:
        //Resolution width
        public int Width
        {
            get
            {
                return this.width;
            }
        }

        //
        //Summary:
        //Get resolution height
        //
        //Return:
        //Resolution height
        public int Height
        {
            get
            {
                return this.height;
            }
        }

        //
        // Summary:
        //     Get display string of VMDResolution
        //
        // Return:
        //     Display string of VMDResolution
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        //
        // Summary:
        //     Check whether current VMDResolution is SD
        //
        // Return:
        //     Indicate whether current VMDResolution is SD.
        public bool IsSD
        {
            get
            { 
                // Only 720x480 and 720x576 count as SD; for example, 704x480 does not.
                if (720 == width)
                {
                    if (480 == height || 576 == height)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        //
        //Summary:
        //check whether the asset is protrait video
        //
        //Return:
        //Indicate whether current VMDResolution is protrait format
        public bool IsPortraitVideo
        {
            get
            {
                // Only exactly 1080x1920 counts as portrait; other tall sizes do not.
                if (width == 1080 && height == 1920)
                {
                    return true;
                }
                return false;
            }
        }

        //
        // Summary:
        //     Check whether current VMDResolution is HD
        //
        // Return:
        //     Indicate whether current VMDResolution is HD.
        public bool IsHD
        {
            get
            {
                if (1280 == width && 720 == height)
                {
                    return true;
                }
                if (1440 == width && 1080 == height)
                {
                    return true;
                }
                if (1920 == width && 1080 == height)
                {
                    return true;
                }
                // Both sizes must be larger, so for example 3840x1080 is not HD, and 1280x720 is
                // covered only by the exact match above.
                if (width > 1920 && height > 1080)
                {
                    return true;
                }

                return false;
            }
        }

        private VMDResolution()
        {
        }

        //
        // Summary:
        //     Format a int values to VMDResolution
        //
        // Parameters:
        //   width:
        //      Resolution Width
        //   height:
        //      Resolution Height
        //
        // Return:
        //     A VMDResolution object that initialized with int value
        public static VMDResolution FromInt(int width, int height)
        {
            return new VMDResolution
            {
                width = width,
                height = height
            };
        }

        public override string ToString()
        {
            return this.width.ToString() + "x" + this.height.ToString();
        }

        public static bool operator ==(VMDResolution lhs, VMDResolution rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return ((lhs.width == rhs.width) && (lhs.height == rhs.height));
        }

        public static bool operator !=(VMDResolution lhs, VMDResolution rhs)
        {
            return (!(lhs == rhs));
        }

        /// <summary>
        /// Orders by width first and uses height only to break ties, so 1920x100 &gt; 1280x1080.
        /// Null operands throw, because there is no null check.
        /// </summary>
        public static bool operator >(VMDResolution lhs, VMDResolution rhs)
        {
            if( lhs.width  == rhs.width )
            { 
               if( lhs.height > rhs.height )
               {
                   return true;
               }
               else
               {
                   return false;
               }
            }
            else if( lhs.width  > rhs.width )
            { 
                return true;
            }
            else
            { 
                return false;
            }
        }

        /// <summary>
        /// Uses the same width-then-height order as the &gt; operator. Equal resolutions give false
        /// from both.
        /// </summary>
        public static bool operator <(VMDResolution lhs, VMDResolution rhs)
        {
            if (lhs.width == rhs.width)
            {
                if (lhs.height < rhs.height)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (lhs.width < rhs.width)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    //
    // Summary:
    //     Represent a bitrate in VMD file
    public class VMDBitrate
    {
        //
        // Summary:
        // Bitrate
        long value;

        //
        // Summary:
        //     Get bitrate
        //
        // Return:
        //     The value of VMDBitrate
        public long Value
        {
            get
            {
                return this.value;
            }
        }

        //
        // Summary:
        //     Get display string of VMDBitrate
        //
        // Return:
        //     Display string of VMDBitrate
        public string DisplayString
        {
            get
            {
                return this.value.ToString();
            }
        }

        private VMDBitrate()
        {
        }

        //
        // Summary:
        //     Format a Int64 value stream to VMDBitrate
        // Parameters:
        //   bitrate:
        //     Bitrate to VMDBitrate class
        //
        // Return:
        //     A VMDBitrate object that initialized with int value
        public static VMDBitrate FromLong(long bitrate)
        {
            return new VMDBitrate
            {
                value = bitrate
            };
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDBitrate lhs, VMDBitrate rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // The long values are compared through a double tolerance check, so very large
            // bitrates that differ slightly may compare equal.
            return DoubleUtilities.AreClose(lhs.value, rhs.value);
        }

        public static bool operator !=(VMDBitrate lhs, VMDBitrate rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent a sampling rate in VMD file
    public class VMDSamplingRate
    {
        //
        // Summary:
        // Sampling Rate
        Int32 value;

        //
        // Summary:
        //     Get sampling rate
        //
        // Return:
        //     The value of VMDSamplingRate
        public Int32 Value
        {
            get
            {
                return this.value;
            }
        }

        //
        // Summary:
        //     Get display string of VMDSamplingRate
        //
        // Return:
        //     Display string of VMDSamplingRate
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDSamplingRate()
        {
        }

        //
        // Summary:
        //     Format a Int32 value stream to VMDSamplingRate
        // Parameters:
        //   samplingRate:
        //     Sampling rate to VMDSamplingRate class
        //
        // Return:
        //     A VMDSamplingRate object that initialized with int value
        public static VMDSamplingRate FromInt(int samplingRate)
        {
            return new VMDSamplingRate
            {
                value = samplingRate
            };
        }

        //
        // Summary:
        //     Format a string value stream to VMDSamplingRate
        // Parameters:
        //   samplingRate:
        //     Sampling rate to VMDSamplingRate class
        //
        // Return:
        //     A VMDSamplingRate object that initialized with string value
        public static VMDSamplingRate FromString(string samplingRate)
        {
            return new VMDSamplingRate
            {
                value = Convert.ToInt32(samplingRate)
            };
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDSamplingRate lhs, VMDSamplingRate rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDSamplingRate lhs, VMDSamplingRate rhs)
        {
            return (!(lhs == rhs));
        }
    }

    //
    // Summary:
    //     Represent a MIME type that for media file
    public class VMDMimeType
    {
        //
        // Summary:
        // MIME string
        string value;

        //
        // Summary:
        //     Get display string of VMDMimeType
        //
        // Return:
        //     Display string of VMDMimeType
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDMimeType()
        {
        }

        //
        // Summary:
        //     Check whether current VMDMimeType is a QuickTime media
        //
        // Return:
        //     Indicate whether current VMDMimeType is a QuickTime media
        public bool IsQuickTime
        {
            get
            {
                // This is a case-insensitive substring test, so any type containing "quicktime"
                // matches. The null check is a guard only, because FromString never stores null.
                if (!String.IsNullOrEmpty(this.value) && this.value.ToLower().Contains("quicktime"))
                {
                    return true;
                }
                return false;
            }
        }

        //
        // Summary:
        //     Check whether current VMDMimeType is a NSLA media
        //
        // Return:
        //     Indicate whether current VMDMimeType is a NSLA media
        public bool IsNSLA
        {
            get
            {
                if (!String.IsNullOrEmpty(this.value) && this.value.ToLower().Contains("nsla"))
                {
                    return true;
                }
                return false;
            }
        }

        //
        // Summary:
        //     Check whether current VMDMimeType is a PNG media
        //
        // Return:
        //     Indicate whether current VMDMimeType is a PNG media
        public bool IsPng
        {
            get
            {
                // This is a substring match, so any MIME string containing "png" anywhere counts.
                if (!String.IsNullOrEmpty(this.value) && this.value.ToLower().Contains("png"))
                {
                    return true;
                }
                return false;
            }
        }


        //
        // Summary:
        //     Format a string value stream to VMDMimeType
        // Parameters:
        //   mimeType:
        //     MimeType to VMDMimeType class
        //
        // Return:
        //     A VMDMimeType object that initialized with string value
        public static VMDMimeType FromString(string mimeType)
        {
            return new VMDMimeType
            {
                value = null != mimeType ? mimeType : String.Empty
            };
        }

        public override string ToString()
        {
            return this.value;
        }

        public static bool operator ==(VMDMimeType lhs, VMDMimeType rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDMimeType lhs, VMDMimeType rhs)
        {
            return (!(lhs == rhs));
        }
    }
    //
    // Summary:
    //     Represent a duration in VMD file.
    public class VMDDuration
    {
        //
        // Summary:
        // Time in a system time unit(1/100ns).
        long value;

        //
        // Summary:
        //     Get display string of VMDDuration
        //
        // Return:
        //     Display string of VMDDuration
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDDuration()
        {
        }

        //
        // Summary:
        //     Format a double value stream to VMDDuration
        public static VMDDuration FromDouble(double duration)
        {
            return new VMDDuration
            {
                value = (long)(duration * 10000000)
            };
        }

        //
        // Summary:
        //     Format a long stream to VMDDuration
        public static VMDDuration FromLong(long duration)
        {
            // The input is taken as ticks already, with no scaling, unlike FromDouble.
            return new VMDDuration
            {
                value = duration
            };
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDDuration lhs, VMDDuration rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDDuration lhs, VMDDuration rhs)
        {
            return (!(lhs == rhs));
        }
    }
    //
    // Summary:
    //     Represent a color depth in VMD file.
    public class VMDColorDepth
    {
        //
        // Summary:
        // Color depth
        int value;

        //
        // Summary:
        //     Get display string of VMDColorDepth
        //
        // Return:
        //     Display string of VMDColorDepth
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDColorDepth()
        {
        }

        //
        // Summary:
        //     Format a int32 value stream to VMDColorDepth
        public static VMDColorDepth FromInt(int colorDepth)
        {
            return new VMDColorDepth
            {
                value = colorDepth
            };
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDColorDepth lhs, VMDColorDepth rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDColorDepth lhs, VMDColorDepth rhs)
        {
            return (!(lhs == rhs));
        }
    }
    //
    // Summary:
    //     Represent a Orientation in VMD file.
    public class VMDOrientation
    {
        //
        // Summary:
        // Orientation.
        int value;

        //
        // Summary:
        //     Get display string of VMDOrientation
        //
        // Return:
        //     Display string of VMDOrientation
        public string DisplayString
        {
            get
            {
                return this.ToString();
            }
        }

        private VMDOrientation()
        {
        }

        //
        // Summary:
        //     Format a int32 value stream to VMDOrientation
        public static VMDOrientation FromInt(int orientation)
        {
            return new VMDOrientation
            {
                value = orientation
            };
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        public static bool operator ==(VMDOrientation lhs, VMDOrientation rhs)
        {
            // Check for null.
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return (lhs.value == rhs.value);
        }

        public static bool operator !=(VMDOrientation lhs, VMDOrientation rhs)
        {
            return (!(lhs == rhs));
        }
    }
}
