/*
 * Wraps one encoding profile for display and works out which video and audio codecs the license
 * allows for it. The constructor stores the profile, sets the name, then checks license state
 * against a master profile's supported codecs; this can also switch the profile's own audio to
 * MP3. Select returns the profile itself or an edited copy with the allowed codecs.
 */
using System;
using System.Windows.Threading;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.ViewModels
{
	public class ProfilePresenter : NotifyPropertyBase
	{
		/// <summary>
		/// Format string filled with the profile's localized name by MakeCustomizedName.
		/// </summary>
		private static string CustomizedProfileName = StringLoader.Load("idsCustomizedProfileName");

		private string _name;

		private VideoEncoding _allowedVideoCodec;

		private AudioEncoding _allowedAudioCodec;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				ReportPropertyChanged("Name");
			}
		}

		public RecodeBaseProfile ProfileInfo { get; private set; }

		private string MakeCustomizedName()
		{
			if (ProfileInfo == null)
			{
				return "";
			}
			return string.Format(CustomizedProfileName, ProfileInfo.LocalizedProfileName);
		}

		public bool CustomMode
		{
			get
			{
				// Custom mode is not stored: it is true whenever the name equals the formatted
				// custom name, so setting Name changes it too.
				return _name == MakeCustomizedName();
			}
			set
			{
				// Setting false reads ProfileInfo.LocalizedProfileName, so a profile must be
				// present.
				Name = (value ? MakeCustomizedName() : ProfileInfo.LocalizedProfileName);
			}
		}

		public bool AllowedByLicense { get; set; }

		public bool IsVisible { get; set; }

		public void CheckIfProfileIsSelectable(Dispatcher dispatcher)
		{
			if (!AllowedByLicense)
			{
				// Queued asynchronously; the audio prompt runs only when the video check did not
				// return LicenseLimited.
				dispatcher.BeginInvoke((Action)delegate
				{
					if (EncoderLicenseHandling.GetVideoEncoderLicenseState(_allowedVideoCodec, showUpgradeDialog: true) != RecodeLimitationState.LicenseLimited)
					{
						EncoderLicenseHandling.GetAudioEncoderLicenseState(_allowedAudioCodec, 0, showUpgradeDialog: true);
					}
				});
			}
		}

		public RecodeBaseProfile Select()
		{
			// A copy is made only when the profile is allowed and a substitute codec was chosen;
			// ProfileInfo itself is not edited here.
			if (AllowedByLicense && (ProfileInfo.VideoFormatID.ID != _allowedVideoCodec || ProfileInfo.Audio.AudioFormatID.ID != _allowedAudioCodec))
			{
				RecodeBaseProfile recodeBaseProfile = new RecodeBaseProfile(enableNotification: true);
				recodeBaseProfile.CopyFrom(ProfileInfo, true, false);
				recodeBaseProfile.VideoFormatID.ID = _allowedVideoCodec;
				recodeBaseProfile.Audio.AudioFormatID.ID = _allowedAudioCodec;
				CustomMode = true;
				return recodeBaseProfile;
			}
			return ProfileInfo;
		}

		public ProfilePresenter(RecodeBaseProfile profileInfo, RecodeBaseProfile masterProfileInfo, bool customMode = false)
		{
			// ProfileInfo must be set before CustomMode, whose setter reads it.
			ProfileInfo = profileInfo;
			CustomMode = customMode;
			IsVisible = false;
			AllowedByLicense = ProfileIsAllowedByLicense(profileInfo, masterProfileInfo);
		}

		public static bool IsNeedSwitchToMp3(RecodeBaseProfile profileInfo)
		{
			bool flag = true;
			// Null gives false; for the three listed profiles or their children, the result is the
			// negation of an uncached EXPORTINTEROP check, and any other profile gives false.
			if (profileInfo != null && (profileInfo.GUID == "EA102BFF-9CA7-4734-BCA9-AB2E4806674F" || profileInfo.ParentGUID == "EA102BFF-9CA7-4734-BCA9-AB2E4806674F" || profileInfo.GUID == "DC16A67C-854A-4E33-970F-57CB6AF2796B" || profileInfo.ParentGUID == "DC16A67C-854A-4E33-970F-57CB6AF2796B" || profileInfo.GUID == "F963C1B0-0158-4E71-BC58-E5CF01FF78E0" || profileInfo.ParentGUID == "F963C1B0-0158-4E71-BC58-E5CF01FF78E0"))
			{
				flag = LicenseHelper.CheckLimitation(License.LicenseLimitationId.EXPORTINTEROP, useCache: false);
			}
			return !flag;
		}

		private bool ProfileIsAllowedByLicense(RecodeBaseProfile profileInfo, RecodeBaseProfile masterProfile)
		{
			_allowedAudioCodec = profileInfo.Audio.AudioFormatID.ID;
			_allowedVideoCodec = profileInfo.VideoFormatID.ID;
			// Rewrites the passed profile's own audio format, not just the allowed codec.
			if (IsNeedSwitchToMp3(profileInfo))
			{
				profileInfo.Audio.AudioFormatID.ID = AudioEncoding.AUDIOENC_MP3;
				_allowedAudioCodec = AudioEncoding.AUDIOENC_MP3;
			}
			if (masterProfile == null)
			{
				return false;
			}
			// A nonzero state keeps the profile's codec; otherwise the master's items are scanned
			// in order, visibility gaining every unblocked item up to the first with nonzero
			// LicenseLim, which becomes the allowed codec. Example: [blocked, LicenseLim 0] then
			// [unblocked, LicenseLim 1] gives IsVisible true and the second codec.
			bool flag = EncoderLicenseHandling.GetVideoEncoderLicenseState(_allowedVideoCodec, showUpgradeDialog: false) != 0;
			IsVisible = flag;
			if (!flag)
			{
				foreach (ProfileAttributeItem<VideoEncoding> supportedItem in masterProfile.VideoFormatID.SupportedItems)
				{
					IsVisible |= !supportedItem.IsBlocked;
					if (supportedItem.LicenseLim != 0)
					{
						flag = true;
						_allowedVideoCodec = supportedItem.ID;
						break;
					}
				}
			}
			bool flag2 = EncoderLicenseHandling.GetAudioEncoderLicenseState(_allowedAudioCodec, 0, showUpgradeDialog: false) != 0;
			bool audioVisible = flag2;
			if (!flag2)
			{
				foreach (ProfileAttributeItem<AudioEncoding> supportedItem2 in masterProfile.Audio.AudioFormatID.SupportedItems)
				{
					audioVisible |= !supportedItem2.IsBlocked;
					if (supportedItem2.LicenseLim != 0)
					{
						flag2 = true;
						_allowedAudioCodec = supportedItem2.ID;
						break;
					}
				}
			}
			// Visible only if both video and audio scans gave visibility; allowed only if both
			// found a codec.
			IsVisible &= audioVisible;
			return flag && flag2;
		}
	}
}
