/*
 * Holds the import preferences. IfVisible is set once, at construction, from the
 * ALLOWEDFILETOIMPORT limitation and is not written to the XML. A change to
 * IfShowImportOnlineVideo notifies both this object and the home view model's Groups, and that
 * also happens when XmlDeserialize loads a different value. ImportSettingsOption is saved as its
 * integer value and range-checked when loaded.
 */
using System.Xml.Linq;

using Ellemex.Recode.Utilities;
using Ellemex.Recode.CommonContracts;
using Ellemex.License;


namespace Ellemex.Recode.Helper.SubOptions
{

    public class RecodeOptionsImport : NotifyPropertyBase
    {
        public int AmountOfImportingFiles { get; set; }
        public ImportSettingsOptionType ImportSettingsOption { get; set; }
        public bool LimitAmountOfImportingMediaFiles { get; set; }
        public bool LaunchEllemexMiniHubWithRecode { get; set; }
        private bool ifShowImportOnlineVideo;
        private bool ifVisible;
        public bool IfVisible
        {
            get
            {
                return ifVisible;
            }
            set
            {
                ifVisible = value;
            }
        }
        /// <summary>
        /// The change notices fire only when the value differs. This keeps construction from
        /// touching Locator: the constructor assigns false, which the field already holds, so the
        /// guarded branch is skipped.
        /// </summary>
        public bool IfShowImportOnlineVideo
        {
            get
            {
                return ifShowImportOnlineVideo;
            }
            set
            {
                if (value != ifShowImportOnlineVideo)
                {
                    ifShowImportOnlineVideo = value;
                    ReportPropertyChanged("IfShowImportOnlineVideo");
                    Locator.Instance.HomeVM.ReportPropertyChanged("Groups");
                }
            }
        }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                new XAttribute("AmountOfImportingFiles", AmountOfImportingFiles),
                                new XAttribute("LimitAmountOfImportingMediaFiles", LimitAmountOfImportingMediaFiles),
                                new XAttribute("LaunchEllemexMiniHubWithRecode", LaunchEllemexMiniHubWithRecode),
                                new XAttribute("IfShowImportOnlineVideo", IfShowImportOnlineVideo),
                                new XAttribute("ImportSettingsOption", (int)ImportSettingsOption)
                                );
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                AmountOfImportingFiles = xmlElement.GetIntAttribute("AmountOfImportingFiles", AmountOfImportingFiles);
                LimitAmountOfImportingMediaFiles = xmlElement.GetBoolAttribute("LimitAmountOfImportingMediaFiles", LimitAmountOfImportingMediaFiles);
                LaunchEllemexMiniHubWithRecode = xmlElement.GetBoolAttribute("LaunchEllemexMiniHubWithRecode", LaunchEllemexMiniHubWithRecode);
                IfShowImportOnlineVideo = xmlElement.GetBoolAttribute("IfShowImportOnlineVideo", IfShowImportOnlineVideo);
                // A missing attribute reads as 0. Any value outside Never..Always inclusive, e.g.
                // 99, becomes Ask, so the check depends on the enum's valid integer values lying
                // between Never and Always.
                int optionValue = xmlElement.GetIntAttribute("ImportSettingsOption", 0);
                if (optionValue >= (int)ImportSettingsOptionType.Never &&
                    optionValue <= (int)ImportSettingsOptionType.Always)
                    ImportSettingsOption = (ImportSettingsOptionType)optionValue;
                else
                    ImportSettingsOption = ImportSettingsOptionType.Ask;
            }
        }

        /// <summary>
        /// IfVisible starts true and becomes false only when the limitation state is Disable; any
        /// other state leaves it visible.
        /// </summary>
        public RecodeOptionsImport()
        {
            AmountOfImportingFiles = 20;
            LimitAmountOfImportingMediaFiles = true;
            IfShowImportOnlineVideo = false;
            IfVisible = true;
            if (LicenseHelper.CheckLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_ALLOWEDFILETOIMPORT, true) == RecodeLimitationState.Disable)
                IfVisible = false;
            ImportSettingsOption = ImportSettingsOptionType.Ask;
        }
    }
}
