/*
 * Exposes text resources as static read-only properties on the partial Strings class, covering
 * disc playback, region settings, advertisement notes and media import. Every getter passes a
 * string literal equal to its own property name to StringLoader.LoadString and returns that call's
 * result unchanged. The class keeps no fields or cache, so every read repeats the lookup and the
 * order of reads never matters. Because the class is partial, a property added here must have a
 * name not already used by any other declaration of Strings, or the build fails.
 */
using System.Resources;

using Elnolin.Sdk.Resources;

namespace Elnolin.Resources
{
	internal static partial class Strings
	{
		/// <summary>
		/// The key literal is the property name, written out again. The compiler never compares the
		/// two, so renaming the property or editing the literal alone leaves them out of step
		/// without any build error. Change both together here and in every property below.
		/// </summary>
		public static string IDS_TOOLTIP_OSD_ON
		{
			get
			{
				return StringLoader.LoadString("IDS_TOOLTIP_OSD_ON");
			}
		}

		/// <summary>
		/// OFF has its own key rather than being derived from the ON text. A caller chooses between
		/// the two properties, and each read performs a separate lookup.
		/// </summary>
		public static string IDS_TOOLTIP_OSD_OFF
		{
			get
			{
				return StringLoader.LoadString("IDS_TOOLTIP_OSD_OFF");
			}
		}

		/// <summary>
		/// The enter and exit full-screen captions are two independent keys, so swapping one text
		/// never affects the other.
		/// </summary>
		public static string IDS_FULLSCREEN
		{
			get
			{
				return StringLoader.LoadString("IDS_FULLSCREEN");
			}
		}

		public static string IDS_EXIT_FULLSCREEN
		{
			get
			{
				return StringLoader.LoadString("IDS_EXIT_FULLSCREEN");
			}
		}

		/// <summary>
		/// There is no parameter and no formatting here. Whatever LoadString returns for this key
		/// reaches the caller as is.
		/// </summary>
		public static string IDS_GOTO_TIME
		{
			get
			{
				return StringLoader.LoadString("IDS_GOTO_TIME");
			}
		}

		/// <summary>
		/// This is an ON/OFF pair like the OSD tooltips above. Each state reads its own key, so
		/// both keys must exist for a toggle to show text in both states.
		/// </summary>
		public static string IDS_ADVANCE_BD_CONTROLS_ON
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVANCE_BD_CONTROLS_ON");
			}
		}

		public static string IDS_ADVANCE_BD_CONTROLS_OFF
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVANCE_BD_CONTROLS_OFF");
			}
		}

		/// <summary>
		/// The pop-up and root menu captions use distinct keys, so code that names one property
		/// cannot silently pick up the other.
		/// </summary>
		public static string IDS_DISC_POPUP_MENU
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_POPUP_MENU");
			}
		}

		public static string IDS_DISC_ROOT_MENU
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_ROOT_MENU");
			}
		}

		public static string IDS_DISC_OPENOPTIONS_TIP
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_OPENOPTIONS_TIP");
			}
		}

		public static string IDS_DISC_OPEN_TIME_DIALOG_TIP
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_OPEN_TIME_DIALOG_TIP");
			}
		}

		/// <summary>
		/// The suffix 1 makes a separate key, not a variant computed from
		/// IDS_OSD_VIDEO_DESCRIPTION. Each of the two is fetched by its full literal. The audio
		/// pair below follows the same rule.
		/// </summary>
		public static string IDS_OSD_VIDEO_DESCRIPTION
		{
			get
			{
				return StringLoader.LoadString("IDS_OSD_VIDEO_DESCRIPTION");
			}
		}

		public static string IDS_OSD_VIDEO_DESCRIPTION1
		{
			get
			{
				return StringLoader.LoadString("IDS_OSD_VIDEO_DESCRIPTION1");
			}
		}

		public static string IDS_OSD_AUDIO_DESCRIPTION
		{
			get
			{
				return StringLoader.LoadString("IDS_OSD_AUDIO_DESCRIPTION");
			}
		}

		public static string IDS_OSD_AUDIO_DESCRIPTION1
		{
			get
			{
				return StringLoader.LoadString("IDS_OSD_AUDIO_DESCRIPTION1");
			}
		}

		/// <summary>
		/// The disc audio and chapter labels are plain single-key lookups with nothing shared
		/// between them.
		/// </summary>
		public static string IDS_DISC_AUDIO
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_AUDIO");
			}
		}

		public static string IDS_CHAPTER
		{
			get
			{
				return StringLoader.LoadString("IDS_CHAPTER");
			}
		}

		public static string IDS_USER_OPERATION_UNAVAILABLE
		{
			get
			{
				return StringLoader.LoadString("IDS_USER_OPERATION_UNAVAILABLE");
			}
		}

		/// <summary>
		/// The audio and subtitle languages each have an UNKNOWN key and an INDEX key, four keys in
		/// all. Choosing between them is up to the caller, since this class returns only the text
		/// for the key it is asked for.
		/// </summary>
		public static string IDS_AUDIO_LANGUAGE_UNKNOWN
		{
			get
			{
				return StringLoader.LoadString("IDS_AUDIO_LANGUAGE_UNKNOWN");
			}
		}

		public static string IDS_AUDIO_LANGUAGE_INDEX
		{
			get
			{
				return StringLoader.LoadString("IDS_AUDIO_LANGUAGE_INDEX");
			}
		}

		public static string IDS_SUBTITLE_LANGUAGE_UNKNOWN
		{
			get
			{
				return StringLoader.LoadString("IDS_SUBTITLE_LANGUAGE_UNKNOWN");
			}
		}

		public static string IDS_SUBTITLE_LANGUAGE_INDEX
		{
			get
			{
				return StringLoader.LoadString("IDS_SUBTITLE_LANGUAGE_INDEX");
			}
		}

		/// <summary>
		/// From here through IDS_DVD_AUDIOFORMAT_SDDS there are eleven properties sharing this
		/// prefix. This class maps no format value to them, so adding a format means adding a
		/// property with a matching literal.
		/// </summary>
		public static string IDS_DVD_AUDIOFORMAT_AC3
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_AC3");
			}
		}

		/// <summary>
		/// The X_CH and 2_CH keys are separate entries, so each is read by its exact literal.
		/// Nothing here builds one name from another.
		/// </summary>
		public static string IDS_DVD_AUDIOFORMAT_AC3_X_CH
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_AC3_X_CH");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_AC3_2_CH
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_AC3_2_CH");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_HDAUDIO
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_HDAUDIO");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_LPCM
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_LPCM");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_MPEG1
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_MPEG1");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_MPEG1_DRC
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_MPEG1_DRC");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_MPEG2
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_MPEG2");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_MPEG2_DRC
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_MPEG2_DRC");
			}
		}

		/// <summary>
		/// UNKNOWN belongs to the same prefix family. Its place in the file has no effect on
		/// lookup, because every property resolves by its literal alone.
		/// </summary>
		public static string IDS_DVD_AUDIOFORMAT_UNKNOWN
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_UNKNOWN");
			}
		}

		public static string IDS_DVD_AUDIOFORMAT_SDDS
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_AUDIOFORMAT_SDDS");
			}
		}

		/// <summary>
		/// Ten subtitle extension keys follow. Caption, CC and director comments each come in
		/// NORMAL, BIG and CHILDREN forms, which gives 3 × 3 = 9, plus FORCED, for a total of 10.
		/// </summary>
		public static string IDS_DVD_SUBT_EXT_CAPTION_NORMAL
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_CAPTION_NORMAL");
			}
		}

		public static string IDS_DVD_SUBT_EXT_CAPTION_BIG
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_CAPTION_BIG");
			}
		}

		public static string IDS_DVD_SUBT_EXT_CAPTION_CHILDREN
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_CAPTION_CHILDREN");
			}
		}

		public static string IDS_DVD_SUBT_EXT_CC_NORMAL
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_CC_NORMAL");
			}
		}

		public static string IDS_DVD_SUBT_EXT_CC_BIG
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_CC_BIG");
			}
		}

		public static string IDS_DVD_SUBT_EXT_CC_CHILDREN
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_CC_CHILDREN");
			}
		}

		/// <summary>
		/// FORCED sits between the CC and director-comment groups, but file order does not matter,
		/// since it has its own independent key.
		/// </summary>
		public static string IDS_DVD_SUBT_EXT_FORCED
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_FORCED");
			}
		}

		public static string IDS_DVD_SUBT_EXT_DIRECTORCOMMENTS_NORMAL
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_DIRECTORCOMMENTS_NORMAL");
			}
		}

		public static string IDS_DVD_SUBT_EXT_DIRECTORCOMMENTS_BIG
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_DIRECTORCOMMENTS_BIG");
			}
		}

		public static string IDS_DVD_SUBT_EXT_DIRECTORCOMMENTS_CHILDREN
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUBT_EXT_DIRECTORCOMMENTS_CHILDREN");
			}
		}

		/// <summary>
		/// These region-code prompt keys are plain lookups. Any values shown alongside them are not
		/// inserted by this class.
		/// </summary>
		public static string IDS_DVD_REGION_CODE_ERR_PROMPT
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_REGION_CODE_ERR_PROMPT");
			}
		}

		public static string IDS_DVD_SUPPORT_REGION_CODE
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_SUPPORT_REGION_CODE");
			}
		}

		public static string IDS_DVD_CURRENT_REGION_CODE
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_CURRENT_REGION_CODE");
			}
		}

		/// <summary>
		/// The DVD and Blu-ray remaining-change counts use two different keys, IDS_DVD_ and
		/// IDS_BLURAY_, so each disc type's text can be changed on its own.
		/// </summary>
		public static string IDS_DVD_REMAIN_CHANGE_TIMES
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_REMAIN_CHANGE_TIMES");
			}
		}

		public static string IDS_BLURAY_REMAIN_CHANGE_TIMES
		{
			get
			{
				return StringLoader.LoadString("IDS_BLURAY_REMAIN_CHANGE_TIMES");
			}
		}

		public static string IDS_DVD_CHANGE_REGION_CODE
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_CHANGE_REGION_CODE");
			}
		}

		/// <summary>
		/// The _BD suffix makes this key distinct from IDS_DVD_CHANGE_REGION_CODE above. Each is
		/// reached only through its own property.
		/// </summary>
		public static string IDS_DVD_CHANGE_REGION_CODE_BD
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_CHANGE_REGION_CODE_BD");
			}
		}

		/// <summary>
		/// The title and chapter play tooltips are separate keys, read on every access.
		/// </summary>
		public static string IDS_DVD_TOOLTIP_PLAYTHISTITLE
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_TOOLTIP_PLAYTHISTITLE");
			}
		}

		public static string IDS_DVD_TOOLTIP_PLAYTHISCHAPTER
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_TOOLTIP_PLAYTHISCHAPTER");
			}
		}

		/// <summary>
		/// The IDS_REGION_ group starts here. Note that IDS_REGION_SUPPORT_REGION and
		/// IDS_REGION_SUPPORT_REGION_BLURAY are two separate entries.
		/// </summary>
		public static string IDS_REGION_PLAYBACK_CONTROL
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_PLAYBACK_CONTROL");
			}
		}

		public static string IDS_REGION_TIME_REMAIN
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_TIME_REMAIN");
			}
		}

		public static string IDS_REGION_SUPPORT_REGION
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_SUPPORT_REGION");
			}
		}

		public static string IDS_REGION_SUPPORT_REGION_BLURAY
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_SUPPORT_REGION_BLURAY");
			}
		}

		/// <summary>
		/// Six region-name keys run from USA to CHINA. Any ordering or numbering of regions lies
		/// outside this class, which only returns the text for one key.
		/// </summary>
		public static string IDS_REGION_USA
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_USA");
			}
		}

		public static string IDS_REGION_WESTERNEUROPE
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_WESTERNEUROPE");
			}
		}

		public static string IDS_REGION_ASIA
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_ASIA");
			}
		}

		public static string IDS_REGION_AUSTRALIA
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_AUSTRALIA");
			}
		}

		public static string IDS_REGION_EASTERN_EUROPE
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_EASTERN_EUROPE");
			}
		}

		public static string IDS_REGION_CHINA
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_CHINA");
			}
		}

		/// <summary>
		/// Three IDS_BD_REGION_ keys are kept apart from the six IDS_REGION_ names above. They have
		/// their own prefix, so they never collide with those literals.
		/// </summary>
		public static string IDS_BD_REGION_USA_ASIA
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_REGION_USA_ASIA");
			}
		}

		public static string IDS_BD_REGION_EUROPE_AFRICA
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_REGION_EUROPE_AFRICA");
			}
		}

		public static string IDS_BD_REGION_EUROPE_ASIA
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_REGION_EUROPE_ASIA");
			}
		}

		/// <summary>
		/// There are seven video format keys. In file order they read 1080P, 1080I, 576P, 576I,
		/// 480P, 480I and 720P, which is not sorted. Lookup ignores position, so reordering them
		/// changes nothing.
		/// </summary>
		public static string IDS_VIDEOFORMAT_1080P
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_1080P");
			}
		}

		public static string IDS_VIDEOFORMAT_1080I
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_1080I");
			}
		}

		public static string IDS_VIDEOFORMAT_576P
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_576P");
			}
		}

		public static string IDS_VIDEOFORMAT_576I
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_576I");
			}
		}

		public static string IDS_VIDEOFORMAT_480P
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_480P");
			}
		}

		public static string IDS_VIDEOFORMAT_480I
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_480I");
			}
		}

		public static string IDS_VIDEOFORMAT_720P
		{
			get
			{
				return StringLoader.LoadString("IDS_VIDEOFORMAT_720P");
			}
		}

		/// <summary>
		/// IDS_REGION_CODE, the current device region, IDS_DVD_REMAIN_CHANGE_DEVICE_TIMES and
		/// IDS_REGION_NOT_SELECTED are four independent lookups. DEVICE_TIMES is a different key
		/// from IDS_DVD_REMAIN_CHANGE_TIMES.
		/// </summary>
		public static string IDS_REGION_CODE
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_CODE");
			}
		}

		public static string IDS_REGION_CURRENT_DEVICE_REGION
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_CURRENT_DEVICE_REGION");
			}
		}

		public static string IDS_DVD_REMAIN_CHANGE_DEVICE_TIMES
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_REMAIN_CHANGE_DEVICE_TIMES");
			}
		}

		public static string IDS_REGION_NOT_SELECTED
		{
			get
			{
				return StringLoader.LoadString("IDS_REGION_NOT_SELECTED");
			}
		}

		/// <summary>
		/// The context-menu full-screen tooltips are an ON/OFF pair distinct from IDS_FULLSCREEN
		/// and IDS_EXIT_FULLSCREEN. Each of the four texts is read by its own literal.
		/// </summary>
		public static string IDS_DVD_TOOLTIP_CONTEXTMENU_FULLSCREEN_ON
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_TOOLTIP_CONTEXTMENU_FULLSCREEN_ON");
			}
		}

		public static string IDS_DVD_TOOLTIP_CONTEXTMENU_FULLSCREEN_OFF
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_TOOLTIP_CONTEXTMENU_FULLSCREEN_OFF");
			}
		}

		/// <summary>
		/// The disc read and error messages start here and run through IDS_BD_OTHER_ERROR. The DVD
		/// and BD keys are mixed in this run, but every property still stands alone.
		/// </summary>
		public static string IDS_DVD_READ_ERROR
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_READ_ERROR");
			}
		}

		public static string IDS_BD_READ_INVALID
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_READ_INVALID");
			}
		}

		public static string IDS_DVD_RETRY_READ
		{
			get
			{
				return StringLoader.LoadString("IDS_DVD_RETRY_READ");
			}
		}

		public static string IDS_BD_OUTPUT_VERIFICATION_FAILED
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_OUTPUT_VERIFICATION_FAILED");
			}
		}

		public static string IDS_BD_NO_OUTPUT_VERIFICATION_SYSTEM
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_NO_OUTPUT_VERIFICATION_SYSTEM");
			}
		}

		public static string IDS_BD_CANNOT_READ_DISC
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_CANNOT_READ_DISC");
			}
		}

		public static string IDS_BD_TRY_AGAIN
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_TRY_AGAIN");
			}
		}

		/// <summary>
		/// As everywhere in this class, the literal matches the property name character for
		/// character. A change to either one must be copied to the other.
		/// </summary>
		public static string IDS_BD_NO_AUDIO_SYATEM
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_NO_AUDIO_SYATEM");
			}
		}

		public static string IDS_BD_AACS_MKB_EXPIRED
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_AACS_MKB_EXPIRED");
			}
		}

		public static string IDS_BD_LIVE_CONTENT_VERIFICATION_FAILED
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_LIVE_CONTENT_VERIFICATION_FAILED");
			}
		}

		/// <summary>
		/// This is the last of the BD error keys. No fallback from a specific error key to this one
		/// is coded here.
		/// </summary>
		public static string IDS_BD_OTHER_ERROR
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_OTHER_ERROR");
			}
		}

		/// <summary>
		/// The volume and mute tooltips are two keys, so the two states do not share text.
		/// </summary>
		public static string IDS_TOOLTIP_VOLUME
		{
			get
			{
				return StringLoader.LoadString("IDS_TOOLTIP_VOLUME");
			}
		}

		public static string IDS_TOOLTIP_VOLUME_MUTE
		{
			get
			{
				return StringLoader.LoadString("IDS_TOOLTIP_VOLUME_MUTE");
			}
		}

		/// <summary>
		/// The back and switch-to-full-screen disc tooltips are separate from the context-menu
		/// full-screen tooltips above, even though the names overlap.
		/// </summary>
		public static string IDS_DISC_TOOLTIP_BACK
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_TOOLTIP_BACK");
			}
		}

		public static string IDS_DISC_TOOLTIP_SWITCHTO_FULLSCREEN
		{
			get
			{
				return StringLoader.LoadString("IDS_DISC_TOOLTIP_SWITCHTO_FULLSCREEN");
			}
		}

		/// <summary>
		/// IDS_BD_PLAYER and IDS_DEVICE are single lookups that appear nowhere else in this file.
		/// </summary>
		public static string IDS_BD_PLAYER
		{
			get
			{
				return StringLoader.LoadString("IDS_BD_PLAYER");
			}
		}

		public static string IDS_DEVICE
		{
			get
			{
				return StringLoader.LoadString("IDS_DEVICE");
			}
		}

		/// <summary>
		/// Twenty-three IDS_ADVERTISEMENT_ properties follow, ending at the AC3 extension key. Each
		/// one reads its key on every access, like the rest.
		/// </summary>
		public static string IDS_ADVERTISEMENT_GENERAL_NOTE
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_GENERAL_NOTE");
			}
		}

		public static string IDS_ADVERTISEMENT_GENERAL_MORE
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_GENERAL_MORE");
			}
		}

		/// <summary>
		/// The MPEG2 and MPEG4 codec info keys differ only in the digit. Both literals must match
		/// their property names exactly for each lookup to use its own key.
		/// </summary>
		public static string IDS_ADVERTISEMENT_MPEG2CODEC_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_MPEG2CODEC_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_MPEG4CODEC_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_MPEG4CODEC_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_HDAUDIO_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_HDAUDIO_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_DISCPLAYBACK_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_DISCPLAYBACK_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_AUDIOVIDEOBROWSING_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_AUDIOVIDEOBROWSING_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_VIDEOBROWSING_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_VIDEOBROWSING_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_BDVIDEOPLAYBACK_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_BDVIDEOPLAYBACK_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_HDAUDIOPLAYBACK_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_HDAUDIOPLAYBACK_INFO");
			}
		}

		/// <summary>
		/// Both MOVIETHEMES and MENUTEMPLATES come as NOTE and INFO pairs, which makes four keys
		/// read separately.
		/// </summary>
		public static string IDS_ADVERTISEMENT_MOVIETHEMES_NOTE
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_MOVIETHEMES_NOTE");
			}
		}

		public static string IDS_ADVERTISEMENT_MOVIETHEMES_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_MOVIETHEMES_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_MENUTEMPLATES_NOTE
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_MENUTEMPLATES_NOTE");
			}
		}

		public static string IDS_ADVERTISEMENT_MENUTEMPLATES_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_MENUTEMPLATES_INFO");
			}
		}

		public static string IDS_ADVERTISEMENT_GENERIC_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_GENERIC_INFO");
			}
		}

		/// <summary>
		/// The _2 suffix gives a separate key. It is not produced by appending to the text of
		/// IDS_ADVERTISEMENT_GENERIC_INFO.
		/// </summary>
		public static string IDS_ADVERTISEMENT_GENERIC_INFO_2
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_GENERIC_INFO_2");
			}
		}

		public static string IDS_ADVERTISEMENT_DVD_PLAYBACK_BURNING_TRIAL_EXPIRED
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_DVD_PLAYBACK_BURNING_TRIAL_EXPIRED");
			}
		}

		/// <summary>
		/// This follows the same pattern. The trial-expired key and its _2 form are two independent
		/// entries.
		/// </summary>
		public static string IDS_ADVERTISEMENT_DVD_PLAYBACK_BURNING_TRIAL_EXPIRED_2
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_DVD_PLAYBACK_BURNING_TRIAL_EXPIRED_2");
			}
		}

		/// <summary>
		/// IDS_ADVERTISEMENT_HDAUDIO is a different key from IDS_ADVERTISEMENT_HDAUDIO_INFO and
		/// IDS_ADVERTISEMENT_HDAUDIOPLAYBACK_INFO. Only the full literal decides which text comes
		/// back.
		/// </summary>
		public static string IDS_ADVERTISEMENT_BURNHD
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_BURNHD");
			}
		}

		public static string IDS_ADVERTISEMENT_HDAUDIO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_HDAUDIO");
			}
		}

		public static string IDS_ADVERTISEMENT_BLURAY
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_BLURAY");
			}
		}

		public static string IDS_ADVERTISEMENT_DVD
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_DVD");
			}
		}

		/// <summary>
		/// This is the last advertisement key. The whole literal, suffix included, must match the
		/// property name.
		/// </summary>
		public static string IDS_ADVERTISEMENT_AC3_PLAYBACK_EXTENSION_MISSING_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_ADVERTISEMENT_AC3_PLAYBACK_EXTENSION_MISSING_INFO");
			}
		}

		/// <summary>
		/// The IDS_IMPORTDLG_ group has thirteen properties, ending at the add-files-from-hard-disk
		/// key.
		/// </summary>
		public static string IDS_IMPORTDLG_TITLE
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_TITLE");
			}
		}

		public static string IDS_IMPORTDLG_DESCRIPTION
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_DESCRIPTION");
			}
		}

		public static string IDS_IMPORTDLG_ERASEFILES
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_ERASEFILES");
			}
		}

		public static string IDS_IMPORTDLG_IMPORTOPTIONS
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_IMPORTOPTIONS");
			}
		}

		public static string IDS_IMPORTDLG_IMPORT
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_IMPORT");
			}
		}

		public static string IDS_IMPORTDLG_SELECTSOURCEDEVICE
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_SELECTSOURCEDEVICE");
			}
		}

		public static string IDS_IMPORTDLG_INPUTTARGETFOLDER
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_INPUTTARGETFOLDER");
			}
		}

		public static string IDS_IMPORTDLG_FOLDERNAMECHARACTER
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_FOLDERNAMECHARACTER");
			}
		}

		/// <summary>
		/// The device-not-found message has three forms, plain, _TITLE and _INFO, each with its own
		/// key, so a dialog can show different texts for the title and the body.
		/// </summary>
		public static string IDS_IMPORTDLG_NOSUITABLEDEVICE
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_NOSUITABLEDEVICE");
			}
		}

		public static string IDS_IMPORTDLG_NOSUITABLEDEVICE_TITLE
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_NOSUITABLEDEVICE_TITLE");
			}
		}

		public static string IDS_IMPORTDLG_NOSUITABLEDEVICE_INFO
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_NOSUITABLEDEVICE_INFO");
			}
		}

		/// <summary>
		/// IDS_IMPORTDLG_CREATEDIRECTORYFAILED is a plain lookup. Any path or reason shown with the
		/// message is not filled in here.
		/// </summary>
		public static string IDS_IMPORTDLG_CREATEDIRECTORYFAILED
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_CREATEDIRECTORYFAILED");
			}
		}

		public static string IDS_IMPORTDLG_ADD_FILES_FROM_HARDDISK_TO_LIBRARY
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTDLG_ADD_FILES_FROM_HARDDISK_TO_LIBRARY");
			}
		}

		/// <summary>
		/// IDS_RESULT_CONFIRMATION has no IMPORT_ prefix, so it is separate from the seven
		/// confirmation keys that follow.
		/// </summary>
		public static string IDS_RESULT_CONFIRMATION
		{
			get
			{
				return StringLoader.LoadString("IDS_RESULT_CONFIRMATION");
			}
		}

		/// <summary>
		/// The seven confirmation keys name each non-empty mix of photo, video and music. ALL
		/// covers three kinds, then come three pairs and three singles, giving 1 + 3 + 3 = 7.
		/// Picking the right key for a given mix is the caller's job.
		/// </summary>
		public static string IDS_IMPORT_CONFIRMATION_ALL
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_ALL");
			}
		}

		public static string IDS_IMPORT_CONFIRMATION_VIDEO_AND_MUSIC
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_VIDEO_AND_MUSIC");
			}
		}

		public static string IDS_IMPORT_CONFIRMATION_PHOTO_AND_MUSIC
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_PHOTO_AND_MUSIC");
			}
		}

		public static string IDS_IMPORT_CONFIRMATION_PHOTO_AND_VIDEO
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_PHOTO_AND_VIDEO");
			}
		}

		public static string IDS_IMPORT_CONFIRMATION_VIDEO
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_VIDEO");
			}
		}

		public static string IDS_IMPORT_CONFIRMATION_MUSIC
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_MUSIC");
			}
		}

		public static string IDS_IMPORT_CONFIRMATION_PHOTO
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORT_CONFIRMATION_PHOTO");
			}
		}

		/// <summary>
		/// IDS_MODIFY_WITH_MEDIAHUB is a single lookup with no related keys in this file.
		/// </summary>
		public static string IDS_MODIFY_WITH_MEDIAHUB
		{
			get
			{
				return StringLoader.LoadString("IDS_MODIFY_WITH_MEDIAHUB");
			}
		}

		/// <summary>
		/// This message key is a plain lookup. Any file count or size limit is not supplied by this
		/// class.
		/// </summary>
		public static string IDS_SMALL_FILES_EXCLUDED_INFO_MESSAGE
		{
			get
			{
				return StringLoader.LoadString("IDS_SMALL_FILES_EXCLUDED_INFO_MESSAGE");
			}
		}

		/// <summary>
		/// The remaining-time and cancel keys share the IDS_IMPORTPROCESS_ prefix, but each is read
		/// separately.
		/// </summary>
		public static string IDS_IMPORTPROCESS_REMAININGTIME
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTPROCESS_REMAININGTIME");
			}
		}

		public static string IDS_IMPORTPROCESS_CANCEL
		{
			get
			{
				return StringLoader.LoadString("IDS_IMPORTPROCESS_CANCEL");
			}
		}

		/// <summary>
		/// This is the last property. Adding more keys means repeating the same getter pattern,
		/// with the literal equal to the new property name.
		/// </summary>
		public static string IDS_FILE_CANNOT_IMPORT
		{
			get
			{
				return StringLoader.LoadString("IDS_FILE_CANNOT_IMPORT");
			}
		}
	}
}
