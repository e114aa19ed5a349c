/*
 * Supplies display text through read-only static string properties, each of which passes a fixed
 * key to StringLoader.LoadString and returns whatever that call yields. The class keeps no state
 * and needs no call order: each read is its own lookup, so the text is whatever the loader returns
 * at that moment rather than a value captured earlier. The keys are grouped by the prefix in their
 * names, such as slideshow, update, publish, disc, video and tooltip text.
 */
namespace Elnolin.Resources
{
    using System.Resources;
    using Elnolin.Sdk.Resources;

    
    internal static partial class Strings
    {
        /// <summary>
        /// The class is static, so it is never instantiated and its members are reached as
        /// Strings.Name. Because the class itself is internal, these public properties cannot be
        /// seen from outside their assembly. Every getter below follows one pattern: the literal
        /// passed to LoadString is identical to the property name, and the literal, not the
        /// property name, decides which resource entry is requested.
        /// </summary>
        public static string IDS_UNIT_FREQUENCY_KB
        {
            // Nothing is cached in this class, so reading this property twice means two LoadString
            // calls with the same key. A caller that needs one stable value across a long
            // operation should read it once and keep the local copy.
            get { return StringLoader.LoadString("IDS_UNIT_FREQUENCY_KB"); }

        }
        public static string IDS_UNIT_MINUTE
        {
            // These values are properties, not const fields, so they are not compile-time
            // constants. They cannot appear in a switch case label, an attribute argument or a
            // default parameter value, and callers must read them at run time.
            get { return StringLoader.LoadString("IDS_UNIT_MINUTE"); }

        }
        /// <summary>
        /// The three repeat keys (off, track, all) are separate properties rather than one lookup
        /// that takes an argument. A caller that turns a repeat state into text must pick the
        /// matching property itself, and a further state would need both a new property and a new
        /// resource entry.
        /// </summary>
        public static string IDS_MUSIC_REPEAT_OFF
        {
            get { return StringLoader.LoadString("IDS_MUSIC_REPEAT_OFF"); }

        }
        public static string IDS_MUSIC_REPEAT_TRACK
        {
            get { return StringLoader.LoadString("IDS_MUSIC_REPEAT_TRACK"); }

        }
        public static string IDS_MUSIC_REPEAT_ALL
        {
            get { return StringLoader.LoadString("IDS_MUSIC_REPEAT_ALL"); }

        }
        public static string IDS_LIBRARY_BROWSER_ADD_FILES_TO_SLIDESHOW
        {
            // When renaming a property, keep its literal unchanged unless the resource entry is
            // renamed too. The two are equal only by this file's convention, and the compiler does
            // not check that they match.
            get { return StringLoader.LoadString("IDS_LIBRARY_BROWSER_ADD_FILES_TO_SLIDESHOW"); }

        }
        public static string IDS_SLIDESHOWOPTIONSDLG_TITLE
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOWOPTIONSDLG_TITLE"); }

        }
        public static string IDS_SLIDESHOW_TITLES
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_TITLES"); }

        }
        /// <summary>
        /// The opening and closing titles use separate keys, and three closing-title variants
        /// follow as keys of their own. Each is loaded on its own, so any joining of these strings
        /// into one caption happens in the caller.
        /// </summary>
        public static string IDS_SLIDESHOW_OPENING_TITLE
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_OPENING_TITLE"); }

        }
        public static string IDS_SLIDESHOW_CLOSING_TITLE
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_CLOSING_TITLE"); }

        }
        public static string IDS_SLIDESHOW_CLOSING_TITLE_THEEND
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_CLOSING_TITLE_THEEND"); }

        }
        public static string IDS_SLIDESHOW_CLOSING_TITLE_CREATEDWITH
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_CLOSING_TITLE_CREATEDWITH"); }

        }
        public static string IDS_SLIDESHOW_CLOSING_TITLE_ELLEMEX_MEDIAHUB
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_CLOSING_TITLE_ELLEMEX_MEDIAHUB"); }

        }
        public static string IDS_SLIDESHOW_VIDEO_SOUND
        {
            // IDS_SLIDESHOW_VIDEO_SOUND and IDS_SLIDESHOW_ENABLE_VIDEO_SOUND further down are
            // distinct keys. Editing the resource text of one leaves the other untouched.
            get { return StringLoader.LoadString("IDS_SLIDESHOW_VIDEO_SOUND"); }

        }
        public static string IDS_SLIDESHOW_DURATION
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_DURATION"); }

        }
        public static string IDS_SLIDESHOW_TOTAL_DURATION
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_TOTAL_DURATION"); }

        }
        public static string IDS_SLIDESHOW_THEME_MUSIC
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_THEME_MUSIC"); }

        }
        public static string IDS_SLIDESHOW_VIDEO
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_VIDEO"); }

        }
        public static string IDS_SLIDESHOW_ENABLE_VIDEO_SOUND
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_ENABLE_VIDEO_SOUND"); }

        }
        public static string IDS_MUSIC_SOURCE
        {
            get { return StringLoader.LoadString("IDS_MUSIC_SOURCE"); }

        }
        /// <summary>
        /// Theme music, own music and no music each get a separate key, as the repeat modes do. The
        /// getters only return text and record no choice, so the selected source is held wherever
        /// the caller keeps it.
        /// </summary>
        public static string IDS_SLIDESHOW_USE_THEME_MUSIC
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_USE_THEME_MUSIC"); }

        }
        public static string IDS_SLIDESHOW_USE_OWN_MUSIC
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_USE_OWN_MUSIC"); }

        }
        public static string IDS_SLIDESHOW_USE_NO_MUSIC
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_USE_NO_MUSIC"); }

        }
        public static string IDS_SLIDESHOW_ADD_MUSIC
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_ADD_MUSIC"); }

        }
        public static string IDS_SLIDESHOW_REMOVE_MUSIC
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_REMOVE_MUSIC"); }

        }
        public static string IDS_SLIDESHOW_TOTAL_MUSIC_TIME
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_TOTAL_MUSIC_TIME"); }

        }
        public static string IDS_SLIDESHOW_THEME_PREVIEW
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_THEME_PREVIEW"); }

        }
        public static string IDS_SLIDESHOW_THEME_PAN_AND_ZOOM
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_THEME_PAN_AND_ZOOM"); }

        }
        public static string IDS_SLIDESHOW_NOT_AVAILABLE_FOR_THIS_THEME
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_NOT_AVAILABLE_FOR_THIS_THEME"); }

        }
        /// <summary>
        /// IDS_SLIDESHOW_DURATION_SECONDS is a different key from IDS_SLIDESHOW_DURATION above. The
        /// getter inserts no number, so any duration shown beside this text is supplied by the
        /// caller.
        /// </summary>
        public static string IDS_SLIDESHOW_DURATION_SECONDS
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_DURATION_SECONDS"); }

        }
        public static string IDS_SLIDESHOW_THEMES_DOWNLOAD
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_THEMES_DOWNLOAD"); }

        }
        public static string IDS_SLIDESHOW_THEMES_DOWNLOAD_OEM
        {
            // The _OEM key stands next to IDS_SLIDESHOW_THEMES_DOWNLOAD as a separate entry.
            // Nothing here chooses between the two, so the caller decides which one to read.
            get { return StringLoader.LoadString("IDS_SLIDESHOW_THEMES_DOWNLOAD_OEM"); }

        }
        public static string IDS_SLIDESHOW_MORE_THEMES
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOW_MORE_THEMES"); }

        }
        public static string IDS_SLIDESHOWSAVEASDLG_TITLE
        {
            get { return StringLoader.LoadString("IDS_SLIDESHOWSAVEASDLG_TITLE"); }

        }
        public static string IDS_SLIDESHOWSAVEASDLG_INVALIDFILENAME
        {
            // Only the message text comes from here. The getter performs no file name check, so
            // deciding when a name is invalid is left to the code that shows this text.
            get { return StringLoader.LoadString("IDS_SLIDESHOWSAVEASDLG_INVALIDFILENAME"); }

        }
        public static string IDS_UPDATE_AGENT_INSTALLING_UPDATES
        {
            // The update-related keys that start here are plain lookups like the rest. Reading
            // them does not start, query or change any update activity.
            get { return StringLoader.LoadString("IDS_UPDATE_AGENT_INSTALLING_UPDATES"); }

        }
        public static string IDS_UPDATES_REBOOT_REQUIRED
        {
            get { return StringLoader.LoadString("IDS_UPDATES_REBOOT_REQUIRED"); }

        }
        public static string IDS_UPDATES_REBOOT_DIALOG_TITLE
        {
            get { return StringLoader.LoadString("IDS_UPDATES_REBOOT_DIALOG_TITLE"); }

        }
        public static string IDS_UPDATES_AVAILABLE_DIALOG_TITLE
        {
            get { return StringLoader.LoadString("IDS_UPDATES_AVAILABLE_DIALOG_TITLE"); }

        }
        public static string IDS_UPDATES_AVAILABLE_DIALOG_TEXT
        {
            get { return StringLoader.LoadString("IDS_UPDATES_AVAILABLE_DIALOG_TEXT"); }

        }
        public static string IDS_UPDATES_AVAILABLE_DIALOG_BUTTON_OK_LABEL
        {
            // The OK and Cancel labels of this dialog have their own keys instead of sharing
            // generic button text. A translation can therefore differ per dialog, at the cost of
            // one resource entry per label.
            get { return StringLoader.LoadString("IDS_UPDATES_AVAILABLE_DIALOG_BUTTON_OK_LABEL"); }

        }
        public static string IDS_UPDATES_AVAILABLE_DIALOG_BUTTON_CANCEL_LABEL
        {
            get { return StringLoader.LoadString("IDS_UPDATES_AVAILABLE_DIALOG_BUTTON_CANCEL_LABEL"); }

        }
        public static string IDS_KWIKMEDIAUPDATER_DIALOG_TITLE
        {
            get { return StringLoader.LoadString("IDS_KWIKMEDIAUPDATER_DIALOG_TITLE"); }

        }
        public static string IDS_KWIKMEDIAUPDATER_DIALOG_TEXT
        {
            get { return StringLoader.LoadString("IDS_KWIKMEDIAUPDATER_DIALOG_TEXT"); }

        }
        public static string IDS_AUTOUPDATE_DIALOG_BUTTON_REMIND_ME_LATER
        {
            get { return StringLoader.LoadString("IDS_AUTOUPDATE_DIALOG_BUTTON_REMIND_ME_LATER"); }

        }
        public static string IDS_AUTOUPDATE_DIALOG_BUTTON_YES
        {
            get { return StringLoader.LoadString("IDS_AUTOUPDATE_DIALOG_BUTTON_YES"); }

        }
        public static string IDS_PUBLISH_LEAVE_TITLE
        {
            // The publish keys from here on are separate entries for each message. Any step that
            // reports a new publishing outcome needs its own property and resource entry, because
            // no getter here builds text from parts.
            get { return StringLoader.LoadString("IDS_PUBLISH_LEAVE_TITLE"); }

        }
        public static string IDS_PUBLISH_LEAVE_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_LEAVE_MESSAGE"); }

        }
        public static string IDS_PUBLISH_INFO_DISC_FULL
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_INFO_DISC_FULL"); }

        }
        public static string IDS_PUBLISH_INFO_EXCEEDS_SIZE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_INFO_EXCEEDS_SIZE"); }

        }
        public static string IDS_PUBLISH_INFO_WRONG_DISC
        {
            // The insert-disc, wrong-disc and press-burn prompts are independent keys. Which one
            // applies at a given moment is decided by the caller, since these getters take no
            // input.
            get { return StringLoader.LoadString("IDS_PUBLISH_INFO_WRONG_DISC"); }

        }
        public static string IDS_PUBLISH_INFO_INSERT_DISC
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_INFO_INSERT_DISC"); }

        }
        public static string IDS_PUBLISH_INFO_PRESS_BURN
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_INFO_PRESS_BURN"); }

        }
        public static string IDS_PUBLISH_NOT_ENOUGH_FREE_DISC_SPACE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_NOT_ENOUGH_FREE_DISC_SPACE"); }

        }
        public static string IDS_PUBLISH_MISSING_FILES_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_MISSING_FILES_MESSAGE"); }

        }
        public static string IDS_PUBLISH_NOT_SUPPORTED_FILES_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_NOT_SUPPORTED_FILES_MESSAGE"); }

        }
        public static string IDS_PUBLISH_NOT_ANALYZED_FILES_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_NOT_ANALYZED_FILES_MESSAGE"); }

        }
        public static string IDS_PUBLISH_CANCEL
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_CANCEL"); }

        }
        public static string IDS_PUBLISH_FINISHED
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_FINISHED"); }

        }
        public static string IDS_PUBLISH_ERROR_BURN
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_BURN"); }

        }
        public static string IDS_PUBLISH_ERROR_TRANSCODING
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_TRANSCODING"); }

        }
        public static string IDS_PUBLISH_TRANSCODE_MOVIES_WITH_BLOCKED_AUDIO
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_TRANSCODE_MOVIES_WITH_BLOCKED_AUDIO"); }

        }
        public static string IDS_PUBLISH_ERROR_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_MESSAGE"); }

        }
        public static string IDS_PUBLISH_SLIDESHOW_ERROR_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_SLIDESHOW_ERROR_MESSAGE"); }

        }
        public static string IDS_PUBLISH_ALL_MISSING_FILES_REMOVED_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ALL_MISSING_FILES_REMOVED_MESSAGE"); }

        }
        public static string IDS_PUBLISH_MP3_CD_TITLE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_MP3_CD_TITLE"); }

        }
        public static string IDS_PUBLISH_ERROR_FOLDER_PROBLEM
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_FOLDER_PROBLEM"); }

        }
        public static string IDS_PUBLISH_ERROR_TITLE_OVERFLOW
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_TITLE_OVERFLOW"); }

        }
        public static string IDS_PUBLISH_ERROR_TITLE_DURATION_OVERFLOW
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_TITLE_DURATION_OVERFLOW"); }

        }
        public static string IDS_PUBLISH_ERROR_CHAPTER_OVERFLOW
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_CHAPTER_OVERFLOW"); }

        }
        public static string IDS_PUBLISH_ERROR_BD_ERROR
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_BD_ERROR"); }

        }
        public static string IDS_PUBLISH_ERROR_DRIVE_OR_LICENSE_PROBLEM
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_DRIVE_OR_LICENSE_PROBLEM"); }

        }
        public static string IDS_PUBLISH_ERROR_3D_TEMPLATE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_3D_TEMPLATE"); }

        }
        public static string IDS_PUBLISH_ERROR_INTERNAL_ERROR
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_INTERNAL_ERROR"); }

        }
        public static string IDS_PUBLISH_ERROR_MENU_TEMPLATE_ERROR
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_MENU_TEMPLATE_ERROR"); }

        }
        public static string IDS_PUBLISH_ERROR_USER_ABORT
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_USER_ABORT"); }

        }
        public static string IDS_PUBLISH_VIDEO_ERROR_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_PUBLISH_VIDEO_ERROR_MESSAGE"); }

        }
        public static string IDS_PUBLISH_ERROR_INSUFFICIENT_DISKS_PACE
        {
            // The literal keeps exactly the spelling used in the property name, and lookup depends
            // on that exact text. Respelling the literal without also respelling the resource
            // entry would make the call request a different key.
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_INSUFFICIENT_DISKS_PACE"); }

        }
        public static string IDS_PUBLISH_ERROR_INSUFFICIENT_DISC_SIZE
        {
            // This key is separate from the one above even though both concern capacity. Editing
            // the text of one has no effect on the other.
            get { return StringLoader.LoadString("IDS_PUBLISH_ERROR_INSUFFICIENT_DISC_SIZE"); }

        }
        public static string IDS_VIDEOPLAYBACK_DLG_TITLE
        {
            // The video playback and image edit dialogs each get title and message keys of their
            // own. Every dialog text is fetched afresh on each read.
            get { return StringLoader.LoadString("IDS_VIDEOPLAYBACK_DLG_TITLE"); }

        }
        public static string IDS_VIDEOPLAYBACK_ADDLIBRARY_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_VIDEOPLAYBACK_ADDLIBRARY_MESSAGE"); }

        }
        public static string IDS_IMAGEEDIT_DLG_TITLE
        {
            get { return StringLoader.LoadString("IDS_IMAGEEDIT_DLG_TITLE"); }

        }
        public static string IDS_IMAGEEDIT_DLG_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_IMAGEEDIT_DLG_MESSAGE"); }

        }
        public static string IDS_IMAGEEDIT_DLG_WAIT_MESSAGE
        {
            get { return StringLoader.LoadString("IDS_IMAGEEDIT_DLG_WAIT_MESSAGE"); }

        }
        public static string IDS_IMAGEEDIT_DLG_PICTURE_TOO_LARGE
        {
            get { return StringLoader.LoadString("IDS_IMAGEEDIT_DLG_PICTURE_TOO_LARGE"); }

        }
        public static string IDS_IMAGEEDIT_DLG_SMALL_PHOTO_WARNING
        {
            // The too-large and small-photo texts are separate keys. The getters do not look at
            // any image, so applying size limits is the caller's job.
            get { return StringLoader.LoadString("IDS_IMAGEEDIT_DLG_SMALL_PHOTO_WARNING"); }

        }
        public static string IDS_BALLOON_FINISHADDLIB
        {
            get { return StringLoader.LoadString("IDS_BALLOON_FINISHADDLIB"); }

        }
        public static string IDS_MUSICBROWSING_HEAD_TEXT_FOLDER
        {
            // One heading key exists per browsing grouping (folder, recent, genre, production
            // year, album, artist). A new grouping needs a new property with a matching literal.
            get { return StringLoader.LoadString("IDS_MUSICBROWSING_HEAD_TEXT_FOLDER"); }

        }
        public static string IDS_MUSICBROWSING_HEAD_TEXT_RECENT
        {
            get { return StringLoader.LoadString("IDS_MUSICBROWSING_HEAD_TEXT_RECENT"); }

        }
        public static string IDS_MUSICBROWSING_HEAD_TEXT_GENRE
        {
            get { return StringLoader.LoadString("IDS_MUSICBROWSING_HEAD_TEXT_GENRE"); }

        }
        public static string IDS_MUSICBROWSING_HEAD_TEXT_PRODUCTION_YEAR
        {
            get { return StringLoader.LoadString("IDS_MUSICBROWSING_HEAD_TEXT_PRODUCTION_YEAR"); }

        }
        public static string IDS_MUSICBROWSING_HEAD_TEXT_ALBUM
        {
            get { return StringLoader.LoadString("IDS_MUSICBROWSING_HEAD_TEXT_ALBUM"); }

        }
        public static string IDS_MUSICBROWSING_HEAD_TEXT_ARTIST
        {
            get { return StringLoader.LoadString("IDS_MUSICBROWSING_HEAD_TEXT_ARTIST"); }

        }
        public static string IDS_DISC_TITLETIME
        {
            // Disc playback texts start here. The pause-forward and pause-rewind keys below are
            // separate entries, so each direction can be worded on its own.
            get { return StringLoader.LoadString("IDS_DISC_TITLETIME"); }

        }
        public static string IDS_DISC_PAUSE_FORWARD
        {
            get { return StringLoader.LoadString("IDS_DISC_PAUSE_FORWARD"); }

        }
        public static string IDS_DISC_PAUSE_REWIND
        {
            get { return StringLoader.LoadString("IDS_DISC_PAUSE_REWIND"); }

        }
        public static string IDS_DISC_TOOLTIP_BD_CONTROL
        {
            get { return StringLoader.LoadString("IDS_DISC_TOOLTIP_BD_CONTROL"); }

        }
        public static string IDS_DISC_POPUPMENU
        {
            get { return StringLoader.LoadString("IDS_DISC_POPUPMENU"); }

        }
        public static string IDS_DISC_ROOTMENU
        {
            get { return StringLoader.LoadString("IDS_DISC_ROOTMENU"); }

        }
        public static string IDS_DISC_PLAYERMENU_TOOLTIP
        {
            get { return StringLoader.LoadString("IDS_DISC_PLAYERMENU_TOOLTIP"); }

        }
        public static string IDS_DISCDRIVES
        {
            get { return StringLoader.LoadString("IDS_DISCDRIVES"); }

        }
        public static string IDS_MAIN_VIEW_TITLE_DISCBROWSING
        {
            get { return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_DISCBROWSING"); }

        }
        public static string IDS_MAIN_VIEW_TITLE_DISCPLAYBACK
        {
            get { return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_DISCPLAYBACK"); }

        }
        public static string IDS_EJECT
        {
            // IDS_EJECT and IDS_DISC_EJECTDISC further down are different keys. Changing one
            // resource entry does not change the other.
            get { return StringLoader.LoadString("IDS_EJECT"); }

        }
        public static string IDS_DISC_PLAYDISC
        {
            get { return StringLoader.LoadString("IDS_DISC_PLAYDISC"); }

        }
        public static string IDS_DISC_EJECTDISC
        {
            get { return StringLoader.LoadString("IDS_DISC_EJECTDISC"); }

        }
        public static string IDS_VIDEO_TOOLTIP_FIT_SIZE
        {
            get { return StringLoader.LoadString("IDS_VIDEO_TOOLTIP_FIT_SIZE"); }

        }
        public static string IDS_VIDEO_SIZE
        {
            // The size-mode labels from here to IDS_NONLINEARSTRETCHTOFIT have matching tooltip
            // keys near the end of the class. Labels and tooltips are stored as separate entries
            // and must be kept consistent by hand.
            get { return StringLoader.LoadString("IDS_VIDEO_SIZE"); }

        }
        public static string IDS_ORIGINALSIZE
        {
            get { return StringLoader.LoadString("IDS_ORIGINALSIZE"); }

        }
        public static string IDS_ORIGINALASPECTRATIO
        {
            get { return StringLoader.LoadString("IDS_ORIGINALASPECTRATIO"); }

        }
        public static string IDS_ZOOMTOFIT
        {
            get { return StringLoader.LoadString("IDS_ZOOMTOFIT"); }

        }
        public static string IDS_LINEARSTRETCHTOFIT
        {
            get { return StringLoader.LoadString("IDS_LINEARSTRETCHTOFIT"); }

        }
        public static string IDS_NONLINEARSTRETCHTOFIT
        {
            get { return StringLoader.LoadString("IDS_NONLINEARSTRETCHTOFIT"); }

        }
        public static string IDS_GOTOTITLES
        {
            get { return StringLoader.LoadString("IDS_GOTOTITLES"); }

        }
        public static string IDS_GOTOCHAPTERS
        {
            get { return StringLoader.LoadString("IDS_GOTOCHAPTERS"); }

        }
        public static string IDS_GOTOPLAYLISTS
        {
            get { return StringLoader.LoadString("IDS_GOTOPLAYLISTS"); }

        }
        public static string IDS_NOSUBTITLE
        {
            // IDS_NOSUBTITLE is a different key from IDS_TOOLTIP_NO_SUBTITLE below. A menu entry
            // and its tooltip can therefore carry different wording.
            get { return StringLoader.LoadString("IDS_NOSUBTITLE"); }

        }
        public static string IDS_SUBTITLESTYLE
        {
            get { return StringLoader.LoadString("IDS_SUBTITLESTYLE"); }

        }
        public static string IDS_VIDEO_ANGLE
        {
            get { return StringLoader.LoadString("IDS_VIDEO_ANGLE"); }

        }
        public static string IDS_SECONDARY_VIDEO_ON
        {
            // Each on/off state has its own key. A toggle shows the current state by reading the
            // property that matches it, and the two reads are unrelated lookups.
            get { return StringLoader.LoadString("IDS_SECONDARY_VIDEO_ON"); }

        }
        public static string IDS_SECONDARY_VIDEO_OFF
        {
            get { return StringLoader.LoadString("IDS_SECONDARY_VIDEO_OFF"); }

        }
        public static string IDS_SECONDARY_AUDIO_ON
        {
            get { return StringLoader.LoadString("IDS_SECONDARY_AUDIO_ON"); }

        }
        public static string IDS_SECONDARY_AUDIO_OFF
        {
            get { return StringLoader.LoadString("IDS_SECONDARY_AUDIO_OFF"); }

        }
        public static string IDS_OSD_ON
        {
            // The on-screen display pair follows the same on/off pattern. The getters report no
            // state, so the caller must choose which one to read.
            get { return StringLoader.LoadString("IDS_OSD_ON"); }

        }
        public static string IDS_OSD_OFF
        {
            get { return StringLoader.LoadString("IDS_OSD_OFF"); }

        }
        public static string IDS_RESUME
        {
            get { return StringLoader.LoadString("IDS_RESUME"); }

        }
        public static string IDS_STILLOFF
        {
            get { return StringLoader.LoadString("IDS_STILLOFF"); }

        }
        public static string IDS_SECONDARY_AUDIO
        {
            get { return StringLoader.LoadString("IDS_SECONDARY_AUDIO"); }

        }
        public static string IDS_SECONDARY_VIDEO
        {
            get { return StringLoader.LoadString("IDS_SECONDARY_VIDEO"); }

        }
        public static string IDS_DISABLE
        {
            // The enable and disable keys are generic and do not belong to any control. Callers
            // that reuse them share one translation.
            get { return StringLoader.LoadString("IDS_DISABLE"); }

        }
        public static string IDS_ENABLE
        {
            get { return StringLoader.LoadString("IDS_ENABLE"); }

        }
        public static string IDS_PIP_SUBTITLE
        {
            get { return StringLoader.LoadString("IDS_PIP_SUBTITLE"); }

        }
        public static string IDS_TOOLTIP_VIDEO_ORIGINALSIZE
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_VIDEO_ORIGINALSIZE"); }

        }
        public static string IDS_TOOLTIP_VIDEO_FITVIDEO
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_VIDEO_FITVIDEO"); }

        }
        public static string IDS_TOOLTIP_VIDEO_ZOOMFIT
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_VIDEO_ZOOMFIT"); }

        }
        public static string IDS_TOOLTIP_VIDEO_STRECHFIT
        {
            // As at the capacity key above, the literal matches the property name letter for
            // letter. That exact text is what LoadString receives.
            get { return StringLoader.LoadString("IDS_TOOLTIP_VIDEO_STRECHFIT"); }

        }
        public static string IDS_TOOLTIP_VIDEO_NON_STRECHFIT
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_VIDEO_NON_STRECHFIT"); }

        }
        public static string IDS_TOOLTIP_AUDIO_CHANGETRACK
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_AUDIO_CHANGETRACK"); }

        }
        public static string IDS_TOOLTIP_SUBTITLE_NAME
        {
            // The subtitle-name tooltip and the no-subtitle tooltip are separate keys. Any
            // subtitle name shown with this text is added by the caller.
            get { return StringLoader.LoadString("IDS_TOOLTIP_SUBTITLE_NAME"); }

        }
        public static string IDS_TOOLTIP_NO_SUBTITLE
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_NO_SUBTITLE"); }

        }
        public static string IDS_TOOLTIP_CHANGE_ANGLE
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_CHANGE_ANGLE"); }

        }
        public static string IDS_TOOLTIP_SECONDARY_VIDEO_OFF
        {
            get { return StringLoader.LoadString("IDS_TOOLTIP_SECONDARY_VIDEO_OFF"); }

        }
        public static string IDS_TOOLTIP_SECONDARY_AUDIO_OFF
        {
            // As with every getter above, whatever LoadString returns or throws reaches the caller
            // unchanged, because no getter here wraps the call or checks its result.
            get { return StringLoader.LoadString("IDS_TOOLTIP_SECONDARY_AUDIO_OFF"); }

        }
    }

}
