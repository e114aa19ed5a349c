using System;
using System.Linq;
using System.Collections.Generic;
using Ellemex.Recode.Helper;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Container class that holds global encoder configurations.
    /// The referenced properties are read out on app start by main UI and would be used from there or passed down the component container to other components.
    /// </summary>
    internal sealed class EncoderGlobalSettings
    {
        public static H265HWASupport EG265HWAConfig; //!< Read out HWA profile on app start.

        static EncoderGlobalSettings()
        {
            // Hardware support is queried once, when the type is first used; later changes come
            // only from SwitchHardwareAccelerationList.
            EG265HWAConfig = TranscodeHelper.CetHWA265EnumeratorOOP();
            ListHardwareAccelerationItem = TranscodeHelper.CreateAccelerationEnumeratorOOP();

            // If enumeration returns null, SupportedHWA and the presenters stay null and
            // DefaultHwaMode stays at the enum default until a switch call sets them.
            if (ListHardwareAccelerationItem != null)
            {
                List<HardwareAccelerationMode> hwaList = new List<HardwareAccelerationMode>();

                foreach (var item in ListHardwareAccelerationItem)
                {
                    hwaList.Add(item.mHardwareAccelerationMode);
                }

                SupportedHWA = hwaList;
                SupportedHWAPresenters = ListHardwareAccelerationItem.Select(o => new HwaModePresenter(o)).ToArray();
                // The first enumerated mode becomes the default; with no modes the default is Off.
                DefaultHwaMode = SupportedHWA.Any() ? SupportedHWA.First() : HardwareAccelerationMode.Off;
                MultipleHWAModes = SupportedHWA.Count() > 1;
            }
            
            // 0 means the full enumerated list is shown, not a filtered H.265 list.
            H265HWAList = 0;
        }

        /**
        * To change the content of drop-down list for HWA mode. 
        * If parameter value equals to 0, then all enumerated HWA items are used; otherwise a bit filter selects the modes supported for the chosen profile.
        */
        public static void SwitchHardwareAccelerationList(int H265Profile)
        {
            List<HardwareAccelerationMode> hwaList = new List<HardwareAccelerationMode>();
            List<HardwareAccelerationItem> hwaItemList = new List<HardwareAccelerationItem>();
            H265HWAList = H265Profile;
            if (H265Profile > 0)
            {
                // Bits 0, 1 and 2 of hwaBits mean Intel, NVIDIA and ATI. Each vendor mask carries
                // one bit per profile value: bit 0 for 1, bit 1 for 2, bit 2 for 4.
                int hwaBits = 0;
                bool hwa4KBit = false;
                switch (H265Profile)
                {
                    case 1:
                        {
                            hwaBits |= (EG265HWAConfig.SupportedINTEL265 & (1 << 0));
                            // Example for profile 1: an NVIDIA mask of 0b011 gives bit 0, moved to
                            // hwaBits bit 1.
                            hwaBits |= (EG265HWAConfig.SupportedNVIDIA265 & (1 << 0)) << 1;
                            hwaBits |= (EG265HWAConfig.SupportedATI265 & (1 << 0)) << 2;
                        }
                        break;
                    case 2:
                        {
                            // Profile 2 reads bit 1 of each vendor mask, then moves it to that
                            // vendor's slot: Intel to 0, NVIDIA stays at 1, ATI to 2.
                            hwaBits |= (EG265HWAConfig.SupportedINTEL265 & (1 << 1)) >> 1;
                            hwaBits |= (EG265HWAConfig.SupportedNVIDIA265 & (1 << 1));
                            hwaBits |= (EG265HWAConfig.SupportedATI265 & (1 << 1)) << 1;
                            // Profiles 2 and 4 mark their items as 4K capable; profile 1 does not.
                            hwa4KBit = true;
                        }
                        break;
                    case 4:
                        {
                            // Example for profile 4: an Intel mask of 0b100 is shifted right by 2
                            // to bit 0.
                            hwaBits |= (EG265HWAConfig.SupportedINTEL265 & (1 << 2)) >> 2;
                            hwaBits |= (EG265HWAConfig.SupportedNVIDIA265 & (1 << 2)) >> 1;
                            hwaBits |= (EG265HWAConfig.SupportedATI265 & (1 << 2));
                            hwa4KBit = true;
                        }
                        break;
                    default:
                        // Positive values other than 1, 2 or 4 give no bits, so the list ends up
                        // empty and the default becomes Off.
                        break;
                }
                
                // Bit 0 (Intel) adds Auto, bit 1 (NVIDIA) adds On, and bit 2 (ATI) adds QuickSync,
                // always in that order, so Auto is the default when Intel is present.
                if ((hwaBits & (1 << 0)) > 0)
                {
                    var item = new HardwareAccelerationItem();
                    item.mIsSupport4k = hwa4KBit;
                    item.mHardwareAccelerationMode = HardwareAccelerationMode.Auto;
                    hwaItemList.Add(item);
                    hwaList.Add(HardwareAccelerationMode.Auto);
                }

                if ((hwaBits & (1 << 1)) > 0)
                {
                    var item = new HardwareAccelerationItem();
                    item.mIsSupport4k = hwa4KBit;
                    item.mHardwareAccelerationMode = HardwareAccelerationMode.On;
                    hwaItemList.Add(item);
                    hwaList.Add(HardwareAccelerationMode.On);
                } 

                if ((hwaBits & (1 << 2)) > 0)
                {
                    var item = new HardwareAccelerationItem();
                    item.mIsSupport4k = hwa4KBit;
                    item.mHardwareAccelerationMode = HardwareAccelerationMode.QuickSync;
                    hwaItemList.Add(item);
                    hwaList.Add(HardwareAccelerationMode.QuickSync);
                }

                SupportedHWAPresenters = hwaItemList.Select(o => new HwaModePresenter(o)).ToArray();
            }
            else 
            {
                // Profile 0 or less restores the full list enumerated at startup; a null startup
                // list leaves both lists empty.
                if (ListHardwareAccelerationItem != null)
                {
                    foreach (var item in ListHardwareAccelerationItem)
                    {
                        hwaList.Add(item.mHardwareAccelerationMode);
                    }
                    SupportedHWAPresenters = ListHardwareAccelerationItem.Select(o => new HwaModePresenter(o)).ToArray();
                }
                else 
                {
                    SupportedHWAPresenters = hwaItemList.Select(o => new HwaModePresenter(o)).ToArray();
                }
            }

            SupportedHWA = hwaList;
            // The default and the multiple-mode flag are recomputed from whichever list was just
            // built.
            DefaultHwaMode = SupportedHWA.Any() ? SupportedHWA.First() : HardwareAccelerationMode.Off;
            MultipleHWAModes = SupportedHWA.Count() > 1;
        }


        public static IEnumerable<HardwareAccelerationItem> ListHardwareAccelerationItem { get; private set; } //!< List of supported HWA item list.
        

        public static int H265HWAList { get; set; } //!< variable to control the drop-down list of HWA profiles.

        public static bool IsSupport4KForHWA(HardwareAccelerationMode mode)
        {
            // Off is treated as 4K capable.
            if (mode == HardwareAccelerationMode.Off)
            {
                return true;
            }

            // Only the startup enumeration is checked, so the 4K flags set by a filtered H.265
            // list do not change the result. Modes not found give false.
            if (ListHardwareAccelerationItem != null)
            {
                foreach(var item in ListHardwareAccelerationItem)
                {
                    if (item.mHardwareAccelerationMode == mode)
                    {
                        return item.mIsSupport4k;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// List of supported HWA modes.
        /// </summary>
        public static IEnumerable<HardwareAccelerationMode> SupportedHWA { get; private set; }

        public static IEnumerable<HwaModePresenter> SupportedHWAPresenters { get; private set; }

        /// <summary>
        /// Default HWA mode.
        /// </summary>
        public static HardwareAccelerationMode DefaultHwaMode { get; private set; }

        /// <summary>
        /// Returns true only if mutple HWA modes supported. Used to check whether HWA selector should show or not.
        /// </summary>
        public static bool MultipleHWAModes { get; private set; }
    }

    /// <summary>
    /// Helper class to handle HWA Mode names on UI.
    /// </summary>
    public class HwaModePresenter
    {
        /// <summary>
        /// Localized name, normally to show in the drop down list of HWA selector.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 4K flag.
        /// </summary>
        public bool IsSupport4K { get; private set; }

        /// <summary>
        /// HWA mode.
        /// </summary>
        public HardwareAccelerationMode HWAMode { get; private set; }

        internal HwaModePresenter(HardwareAccelerationItem item)
        {
            HWAMode = item.mHardwareAccelerationMode;
            IsSupport4K = item.mIsSupport4k;
            // The display name comes from the mode's localized description, not from the item.
            Name = HWAMode.GetLocalizedDescription();
        }
    }
}
