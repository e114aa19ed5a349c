/*
 * Holds the general application preferences and the license-driven state behind the activation
 * button and the add-target-folder option, and serves them to the UI as a view model. Several
 * members ask LicenseHelper or App.Current.License for limitation values and states on every read,
 * so their results follow the current license rather than a stored copy. AddTargetFolderToList is
 * gated in both its getter and its setter, so the constructor default, loading and saving all pass
 * through the same license check. The activation command's enabled check also raises the change
 * notice for the button label, and both use the same condition, so the label and the enabled state
 * agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using System.Windows;

using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.ViewModels;
using Ellemex.Recode.Utilities.ExtensionMethods;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper.SubOptions
{
 public class RecodeOptionsGeneral : ViewModelBase
    {
        /// <summary>
        /// Both constants are passed as the flag argument of LicenseHelper.GetLimitation to read a
        /// limitation value in two ways; every check in this class compares that result against
        /// zero.
        /// </summary>
        private const int GllFlagProfile = 2;
        private const int GllFlagExtended = 6;

        private bool _addTargetFolderToList;

        /// <summary>
        /// Reads false whenever the AddTargetFolderToList limitation state is not Enable, whatever
        /// the field holds; e.g. with a stored true and a state of Disable, the getter yields false
        /// and XmlSerialize writes false.
        /// </summary>
        public bool AddTargetFolderToList
        {
            get
            {
                return LicenseHelper.CheckLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_AddTargetFolderToList, true) == RecodeLimitationState.Enable
                     && _addTargetFolderToList;
            }
            set
            {
                // Writes are dropped while the limitation is not enabled, so the field keeps its
                // earlier value, and that earlier value is what the getter shows if the state
                // later becomes Enable.
                if (LicenseHelper.CheckLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_AddTargetFolderToList, true) != RecodeLimitationState.Enable)
                    return;
                _addTargetFolderToList = value;
            }
        }

        public string EasyPlayBackDefaultPlayer { get; set; }
        public bool ShowBalloonTipInSystemTray { get; set; }
        public bool EnableTooltips { get; set; }
        public bool PreventSleepMode { get; set; }

        /// <summary>
        /// Yields the "idsButtonActivate" text when the H264 profile value is zero or less, when
        /// the AAC profile value is zero or less, or when the AAC state is TryNotAllowed,
        /// TrialExpired or EllemexLic_Gll_NotAvailable; otherwise it yields "idsButtonActivated".
        /// E.g. H264 value 1, AAC value 1 and AAC state TrialExpired give "idsButtonActivate". The
        /// condition is the same one CanActivatedH264andAACDecoding returns.
        /// </summary>
        public string ActivatedButtonContent
        {
            get
            {
                bool H264Activated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_H264Encoding, GllFlagProfile) <= 0;
                bool AACActivated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding, GllFlagProfile) <= 0;
                if (!AACActivated)
                {
                    EnumLicenseLimitationState AACLicenseState = App.Current.License.GetLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding);
                    if (AACLicenseState == EnumLicenseLimitationState.TryNotAllowed || AACLicenseState == EnumLicenseLimitationState.TrialExpired || AACLicenseState == EnumLicenseLimitationState.EllemexLic_Gll_NotAvailable)
                        AACActivated = true;
                }
                if(H264Activated || AACActivated)
                    return StringLoader.Load("idsButtonActivate");
                else
                    return StringLoader.Load("idsButtonActivated");
            }
        }

        public bool CheckEllemexIAMAllowedLicenseLimitation
        {
            get
            {
                return LicenseHelper.CheckLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_AllowEllemexIAM, true);
            }
        }

        /// <summary>
        /// Returns false unless the AllowEllemexIAM limitation passes. Otherwise it returns true
        /// when any queried value is above zero: the H264 profile value, the H264 extended value
        /// (queried only when the profile value is not above zero), the AAC profile value, or the
        /// AAC extended value (queried only when the AAC profile value is not above zero). E.g.
        /// H264 profile 0, H264 extended 0, AAC profile 0 and AAC extended 3 give true.
        /// </summary>
        public bool IsShowActivateView
        {
            get 
            {
                bool H264Activated = false;
                if (CheckEllemexIAMAllowedLicenseLimitation)
                {
                    // check val from gll.
                     H264Activated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_H264Encoding, GllFlagProfile) > 0;
                    bool WMVActivated = false;
                    if (!H264Activated)
                        WMVActivated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_H264Encoding, GllFlagExtended) > 0;
                    bool AACActivated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding, GllFlagProfile) > 0;
                    if (!AACActivated)
                        WMVActivated = WMVActivated || LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding, GllFlagExtended) > 0;
                    else
                    {
                        EnumLicenseLimitationState AACLicenseState = App.Current.License.GetLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding);
                        if (AACLicenseState == EnumLicenseLimitationState.TryNotAllowed || AACLicenseState == EnumLicenseLimitationState.TrialExpired || AACLicenseState == EnumLicenseLimitationState.EllemexLic_Gll_NotAvailable)
                            WMVActivated = true;
                    }
                    return H264Activated || WMVActivated || AACActivated;
                }
                return false; 
            }
        }

        public bool IsShowAISRView
        {
            get { return true; }
        }

        /// <summary>
        /// Built once on first read and then reused. It has no enabled check, so the license test
        /// happens inside DoCheckAddTargetFolderToList.
        /// </summary>
        public ICommand CheckAddTargetFolderToList
        {
            get
            {
                if (_checkBoxAddTargetFolderToList == null)
                {
                    _checkBoxAddTargetFolderToList = new RelayCommand((param) =>
                    {
                        DoCheckAddTargetFolderToList();
                    }
                    );
                }
                return _checkBoxAddTargetFolderToList;
            }
        }
        RelayCommand _checkBoxAddTargetFolderToList;

        /// <summary>
        /// Built once on first read and then reused. Its enabled state comes from
        /// CanActivatedH264andAACDecoding, and that check also refreshes ActivatedButtonContent.
        /// </summary>
        public ICommand ActivatedH264
        {
            get
            {

                if (_activatedH264andAAC == null)
                {
                    _activatedH264andAAC = new RelayCommand((param) =>
                    {
                        ActivatedH264AndAACDecoding();
                    },
                    (param) =>
                    {
                        return CanActivatedH264andAACDecoding();
                    }
                    );
                }
                return _activatedH264andAAC;
            }
        }
        RelayCommand _activatedH264andAAC;

        /// <summary>
        /// Does nothing when the limitation is enabled. Otherwise it shows a limitation message
        /// through an advertising session tied to the active window, and disposes the session after
        /// DisplayMessages returns.
        /// </summary>
        private void DoCheckAddTargetFolderToList()
        {
            if(LicenseHelper.CheckLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_AddTargetFolderToList, true) != RecodeLimitationState.Enable)
            {
                CAdvertisingSessionAdapter advertisingSession = new CAdvertisingSessionAdapter(
                    App.Current.FindActiveWindow().GetHandle(), App.Current.Name, EllemexAdverSessionMode.EllemexAdver_Session_Mode_Full);
                if (advertisingSession != null)
                {
                    // Calls GetLimitation with the Update flag for this limitation before the
                    // message is built; the return value is not used.
                    App.Current.License.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_AddTargetFolderToList,
                        GetLimitation_Flag.EllemexLic_Gll_Flag_Update);
                    System.Collections.Generic.List<LicenseLimitationId> unsupportedLimitationIdList = new System.Collections.Generic.List<LicenseLimitationId>();
                    unsupportedLimitationIdList.Add(LicenseLimitationId.EllemexLicLimitTagCRestrictions_AddTargetFolderToList);

                    string title = StringLoader.Load("idsUnsupportedLimitationIdDlgTitle");
                    string message_1 = StringLoader.Load("idsUnsupportedLimitationIdDlgContent_1");
                    string message_2 = StringLoader.Load("idsUnsupportedLimitationIdDlgContent_2");
                    // The body starts with a newline and keeps a blank line between its two
                    // resource parts; the application-name placeholder is then replaced.
                    string message = "\n" + message_1 + "\n\n" + message_2;
                    message = message.Replace("[APPLICATION_NAME]", "Ellemex MediaHome");           

                    advertisingSession.SetCustomAdvertisingText(AdvertisingType.EllemexLicAdver_Message_LimitMessageDlg,
                        unsupportedLimitationIdList.ToArray(), null, title, message, WebLinkId.EllemexLicAdver_Web_None);
                    advertisingSession.DisplayMessages();
                    advertisingSession.Dispose();
                }
            }
        }

        /// <summary>
        /// Activates each feature whose profile value is zero or less. AAC is also activated when
        /// its value is above zero but its state is TryNotAllowed, TrialExpired or
        /// EllemexLic_Gll_NotAvailable. The H264 and AAC checks are independent, so one call can
        /// activate both.
        /// </summary>
        private void ActivatedH264AndAACDecoding()
        {
            if (LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_H264Encoding, GllFlagProfile) <= 0)
                LicenseHelper.ActivateLicenseLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_H264Encoding);

            if (LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding, GllFlagProfile) <= 0)
                LicenseHelper.ActivateLicenseLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding);
            else
            {
                EnumLicenseLimitationState AACLicenseState = App.Current.License.GetLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding);
                if (AACLicenseState == EnumLicenseLimitationState.TryNotAllowed || AACLicenseState == EnumLicenseLimitationState.TrialExpired || AACLicenseState == EnumLicenseLimitationState.EllemexLic_Gll_NotAvailable)
                    LicenseHelper.ActivateLicenseLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding);
            }
        }

        /// <summary>
        /// The change notice is raised first, so the label is recomputed each time the command's
        /// state is queried. The returned condition is the one ActivatedButtonContent uses to pick
        /// "idsButtonActivate", so the button is enabled exactly while that label shows.
        /// </summary>
        private bool CanActivatedH264andAACDecoding()
        {
            ReportPropertyChanged("ActivatedButtonContent");
            bool H264Activated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_H264Encoding, GllFlagProfile) <= 0;
            bool AACActivated = LicenseHelper.GetLimitation(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding, GllFlagProfile) <= 0;
            if (!AACActivated)
            {
                EnumLicenseLimitationState AACLicenseState = App.Current.License.GetLimitationState(LicenseLimitationId.EllemexLicLimitTagCRestrictions_EnableAacEncoding);
                if (AACLicenseState == EnumLicenseLimitationState.TryNotAllowed || AACLicenseState == EnumLicenseLimitationState.TrialExpired || AACLicenseState == EnumLicenseLimitationState.EllemexLic_Gll_NotAvailable)
                    AACActivated = true;
            }
            return H264Activated || AACActivated;
        }

        /// <summary>
        /// AddTargetFolderToList is read through its license-gated getter, so a setup without the
        /// limitation enabled always saves false here.
        /// </summary>
        public XElement XmlSerialize(string name)
        {
            return new XElement(name, 
                                new XAttribute("AddTargetFolderToList", AddTargetFolderToList),
								XmlDoc.CreateStringAttribute("EasyPlayBackDefaultPlayer", EasyPlayBackDefaultPlayer), 
                                new XAttribute("ShowBalloonTipInSystemTray", ShowBalloonTipInSystemTray), 
                                new XAttribute("EnableTooltips", EnableTooltips), 
                                new XAttribute("PreventSleepMode", PreventSleepMode)
                                );
        }

        /// <summary>
        /// A null element changes nothing. Each read passes the current value as the fallback; the
        /// AddTargetFolderToList assignment goes through the gated setter and is dropped while the
        /// limitation is not enabled.
        /// </summary>
        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                AddTargetFolderToList = xmlElement.GetBoolAttribute("AddTargetFolderToList", AddTargetFolderToList);
				EasyPlayBackDefaultPlayer = xmlElement.GetAttribute("EasyPlayBackDefaultPlayer", EasyPlayBackDefaultPlayer);
                ShowBalloonTipInSystemTray = xmlElement.GetBoolAttribute("ShowBalloonTipInSystemTray", ShowBalloonTipInSystemTray);
                EnableTooltips = xmlElement.GetBoolAttribute("EnableTooltips", EnableTooltips);
                PreventSleepMode = xmlElement.GetBoolAttribute("PreventSleepMode", PreventSleepMode);
            }
        }

        /// <summary>
        /// AddTargetFolderToList = true passes through the gated setter, so it only takes effect
        /// when the limitation state is Enable at construction time.
        /// </summary>
        public RecodeOptionsGeneral()
        {
            EnableTooltips = true;
            ShowBalloonTipInSystemTray = false;
            PreventSleepMode = true;
            AddTargetFolderToList = true;
            EasyPlayBackDefaultPlayer = "KwikMedia11DVDMovieOnArrival";
            
        }
    }
}
