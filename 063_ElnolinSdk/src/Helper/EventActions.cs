/*
 * Holds string constants, each the fixed text of one user-action label, laid out in groups by
 * feature: general, managing, marketing, discs, devices and receivers, streaming, PC playback,
 * browsing, metadata lookup, editing, rating and markers. Every member is a public const string,
 * so its value is compiled into each assembly that uses it, and a caller picks up a changed value
 * only after it is rebuilt. Three labels, MoveToTagName, MoveFromTagName and
 * ImportFromWatchFolder, are composite format strings with one {0} slot; every other label is
 * complete text.
 */
namespace Elnolin.Sdk.Helper
{
    public static class EventActions
    {
        /// <summary>
        /// The _Folders and _Library variants are separate literals that repeat the base text with
        /// an underscore suffix, so editing General does not change General_Folders.
        /// </summary>
        public const string General = "General";
        public const string GeneralFolders = "General_Folders";
        public const string GeneralLibrary = "General_Library";
        /// <summary>
        /// A format string with one slot: string.Format(MoveToTagName, "Favorites") gives "Move to
        /// Favorites". Used without formatting, the text keeps the literal {0}.
        /// </summary>
        public const string MoveToTagName = "Move to {0}";
        public const string Edit = "Edit";
        public const string Export = "Export";
        public const string PlayFileAtPC = "Play File at PC";
        public const string PlayDiscAtPC = "Play Disc at PC";
        public const string Import = "Import";

        /// <summary>
        /// The per-media managing labels follow the same base-plus-underscore pattern as General,
        /// for example "Manage Photo" and "Manage Photo_Folders", and each is its own literal.
        /// </summary>
        public const string ManagePhotoAndVideo = "Manage Photo&Video";
        public const string ManageMusic = "Manage Music";
        public const string ManagePhoto = "Manage Photo";
        public const string ManagePhotoFolders = "Manage Photo_Folders";
        public const string ManagePhotoLibrary = "Manage Photo_Library";
        public const string ManageVideo = "Manage Video";
        public const string ManageVideoFolders = "Manage Video_Folders";
        public const string ManageVideoLibrary = "Manage Video_Library";
        public const string ManageMovies = "Manage Movies";
        public const string ManageTVShows = "Manage TV Shows";

        /// <summary>
        /// These two marketing labels differ by a single word; MarketBrowsing further down is a
        /// third, distinct value.
        /// </summary>
        public const string Marketing = "Marketing";
        public const string Market = "Market";

        /// <summary>
        /// General disc labels; the per-medium creation and copy labels (CD, DVD, BD) come later as
        /// separate constants.
        /// </summary>
        public const string CreateVideodisc = "Create Video Disc";
        public const string CreateAudioCD = "Create Audio CD";
        public const string CreateJukeboxDisc = "Create Jukebox Disc";
        public const string CreateDataDisc = "Create Data Disc";
        public const string CopyDisc = "Copy Disc";

        /// <summary>
        /// StreamingOverall's text is a general streaming label, unlike the per-format Streaming
        /// values further down.
        /// </summary>
        public const string SyncToDevice = "Sync to Device";
        public const string PlayToReceiver = "Play to Receiver";
        public const string PlayToDevice = "Play to Device";
        public const string StreamingOverall = "Streaming Overall";

        /// <summary>
        /// The start and handover labels for NMB; the per-application start labels and the
        /// drag-and-drop and Add button handover labels are separate constants further down.
        /// </summary>
        public const string StartNMBWithinApplications = "Start NMB within applications";
        public const string StartNMBasStandaloneApplication = "Start NMB as standalone application";
        public const string HandoverFilesFromNMBToApplications = "Handover files from NMB to applications";
        public const string StartStandalone = "Start standalone";

        /// <summary>
        /// BIU and SendIt appear in the text as written; &amp; is a literal character here and
        /// would need escaping as &amp;amp; if written into XML.
        /// </summary>
        public const string ShareViaBIUAndSendIt = "Share via BIU&SendIt";
        
        /// <summary>
        /// The Re-send labels that follow pair with these Send labels by media type, and each pair
        /// is two independent literals.
        /// </summary>
        public const string SendPhotoFiles      = "Send photo files";
        public const string SendVideoFiles      = "Send video files";
        public const string SendPhotoAndVideoFiles    = "Send photo&video files";
        public const string SendEncodedSlideshows = "Send encoded slideshows";
        public const string SendMusicFiles      = "Send music files";
        public const string ResendPhotoFiles    = "Re-send photo files";
        public const string ResendVideoFiles    = "Re-send video files";
        public const string ResendPhotoAndVideoFiles  = "Re-send photo&video files";
        public const string ResendEncodedSlideshows = "Re-send encoded slideshows";
        public const string ResendMusicFile     = "Re-send music file";
        /// <summary>
        /// The single cloud upload label; the per-media cloud upload labels further down are
        /// separate values.
        /// </summary>
        public const string UploadToEllemexCloud  = "Upload to Ellemex Cloud";

        /// <summary>
        /// Online info lookup labels for movies and TV shows; the finer lookup outcomes (automatic,
        /// manual, failed) are listed later.
        /// </summary>
        public const string GetMovieInfoFromOnline = "Get movie info from online";
        public const string GetTVShowInfoFromOnline = "Get TV Show info from online";

        /// <summary>
        /// The export labels share one sentence with only the target format swapped in, for example
        /// "Export slide show to AVI" against "Export slide show to MKV".
        /// </summary>
        public const string EditPhoto = "Edit Photo";
        public const string EditVideoAndSlideshow = "Edit Video&Slide Show";
        public const string ExportSlideshowToAVC = "Export slide show to AVC/H.264";
        public const string ExportSlideshowToAVI = "Export slide show to AVI";
        public const string ExportSlideshowToMKV = "Export slide show to MKV";
        public const string ExportSlideshowToMPEG2 = "Export slide show to MPEG2";
        public const string ExportSlideshowToMPEG4 = "Export slide show to MPEG4";
        public const string ExportSlideshowToWMV = "Export slide show to WMV";

        /// <summary>
        /// PC playback labels by content type and codec. The codec order here is H.264, VP8/WEBM,
        /// H.265, VP9/WEBM, 10bit AVC, then other formats, and the device, receiver and streaming
        /// groups repeat that same order.
        /// </summary>
        public const string PlayPhotoAtPC        = "Play photo at PC";
        public const string PlayH264AtPC         = "Play H.264 at PC";
        public const string PlayVP8AtPC          = "Play VP8/WEBM at PC";
        public const string PlayH265AtPC         = "Play H.265 at PC";
        public const string PlayVP9AtPC          = "Play VP9/WEBM at PC";
        public const string Play10BitAVCAtPC     = "Play 10bit AVC at PC";
        public const string PlayOtherVideoFormatsAtPC = "Play other video formats at PC";
        public const string PlaySlideshowAtPC    = "Play slideshow at PC";
        public const string PlayMusicAtPC        = "Play music at PC";
        public const string PlayMoviesAtPC       = "Play movies at PC";
        /// <summary>
        /// TV show playback at the PC is split by episodes, seasons and shows, and the fourth label
        /// is the overall one.
        /// </summary>
        public const string PlayTVShowsByEpisodesAtPC = "Play TV Shows by Episodes at PC";
        public const string PlayTVShowsBySeasonsAtPC  = "Play TV Shows by Seasons at PC";
        public const string PlayTVShowsByShowsAtPC    = "Play TV Shows by Shows at PC";
        public const string PlayTVShowsAtPC      = "Play TV Shows at PC";
        /// <summary>
        /// The device counterparts of the PC playback labels, in the PC group's codec order.
        /// </summary>
        public const string PlayH264ToDevice     = "Play H.264 to device";
        public const string PlayVP8ToDevice      = "Play VP8/WEBM to device";
        public const string PlayH265ToDevice     = "Play H.265 to device";
        public const string PlayVP9ToDevice      = "Play VP9/WEBM to device";
        public const string Play10BitAVCToDevice = "Play 10bit AVC to device";
        public const string PlayOtherVideoFormatsToDevice = "Play other video formats to device";
        public const string PlaySlideshowToDevice       = "Play slideshow to device";
        public const string PlayMusicToDevice    = "Play music to device";
        public const string PlayMoviesToDevice = "Play Movies to device";
        public const string PlayTVShowsByEpisodesToDevices = "Play TV Shows by Episodes to devices";
        public const string PlayTVShowsBySeasonsToDevices  = "Play TV Shows by Seasons to devices";
        public const string PlayTVShowsByShowsToDevices    = "Play TV Shows by Shows to devices";
        public const string PlayTVShowsToDevices = "Play TV Shows to devices";
        /// <summary>
        /// The receiver counterparts, in the same codec order; here the overall TV Shows label
        /// comes before its episode, season and show variants.
        /// </summary>
        public const string PlayH264ToReceiver = "Play H.264 to Receiver";
        public const string PlayVP8ToReceiver = "Play VP8/WEBM to Receiver";
        public const string PlayH265ToReceiver = "Play H.265 to Receiver";
        public const string PlayVP9ToReceiver = "Play VP9/WEBM to Receiver";
        public const string Play10BitAVCToReceiver = "Play 10bit AVC to Receiver";
        public const string PlayOtherVideoFormatsToReceiver = "Play other video formats to Receiver";
        public const string PlaySlideshowToReceiver = "Play slideshow to Receiver"; 
        public const string PlayMusicToReceiver = "Play music to Receiver";
        public const string PlayMoviesToReceiver = "Play Movies to Receiver";
        public const string PlayTVShowsToReceiver = "Play TV Shows to Receiver";
        public const string PlayTVShowsByEpisodesToReceiver = "Play TV Shows by Episodes to Receiver";
        public const string PlayTVShowsBySeasonsToReceiver = "Play TV Shows by Seasons to Receiver";
        public const string PlayTVShowsByShowsToReceiver = "Play TV Shows by Shows to Receiver";

        /// <summary>
        /// Per-codec streaming labels in the playback groups' order, ending with slideshows.
        /// </summary>
        public const string StreamingH264        = "Streaming H.264";
        public const string StreamingVP8         = "Streaming VP8/WEBM";
        public const string StreamingH265        = "Streaming H.265";
        public const string StreamingVP9         = "Streaming VP9/WEBM";
        public const string Streaming10BitAVC   = "Streaming 10bit AVC";
        public const string StreamingOtherVideoFormats = "Streaming other video formats";
        public const string StreamingSlideshow   = "Streaming Slideshow";
        
        /// <summary>
        /// Disc playback at the PC by disc format, followed by labels per copy-protection scheme.
        /// </summary>
        public const string PlayDVDAtPC = "Play DVD at PC";
        public const string PlayAVCHDAtPC = "Play AVCHD at PC";
        public const string PlayVCDAtPC = "Play VCD at PC";
        public const string PlayBDAtPC = "Play BD at PC";
        public const string PlayAudioCDAtPC = "Play Audio CD at PC";
        /// <summary>
        /// One label per protection scheme, with No Protect for discs that have none; CSS, CPRM,
        /// CPPM, VCPS and AACS appear in the text as written.
        /// </summary>
        public const string PlayDiscNoProtect = "Play Disc No Protect";
        public const string PlayDiscCSS = "Play Disc CSS Protect";
        public const string PlayDiscCPRM = "Play Disc CPRM Protect";
        public const string PlayDiscCPPM = "Play Disc CPPM Protect";
        public const string PlayDiscVCPS = "Play Disc VCPS Protect";
        public const string PlayDiscAACS = "Play Disc AACS Protect";

        /// <summary>
        /// The AI photo tagging labels cover running the tagger and browsing by AI tag; UpdateAITag
        /// further down is a third.
        /// </summary>
        public const string RunAITag = "Run Ellemex AI Photo Tagger";
        public const string BrowseAITag = "Browsing Photos in AI Tag";

        public const string RipAudioCD = "Rip Audio CD";
        
        /// <summary>
        /// Import labels by source. ImportFromWatchFoldersSetType joins its two steps with "&amp;",
        /// and the {0}-slot ImportFromWatchFolder format string comes much later.
        /// </summary>
        public const string ImportFromDevice = "Import from Device";
        public const string ImportFromWatchFolders = "Import from watch folders";
        public const string ImportFromWatchFoldersSetType = "Import from watch folder & set type";
        public const string ImportFromBIUOnlineStorage = "Import from BIU online storage";
        public const string ImportFromOneDrive  = "Import from OneDrive";
        /// <summary>
        /// The name and the text differ: the constant ends in ForOneDrive, but its text is only
        /// "Make Locally Available".
        /// </summary>
        public const string MakeLocallyAvailableForOneDrive = "Make Locally Available";
        /// <summary>
        /// Music browsing by album, artist, genre and title, then tagging and playlist labels; the
        /// BrowsingMusicIn group below uses "Browsing" wording and holds different values.
        /// </summary>
        public const string BrowseMusicByAlbums = "Browse music by Albums";
        public const string BrowseMusicByArtists = "Browse music by Artists";
        public const string BrowseMusicByGenres  = "Browse music by Genres";
        public const string BrowseMusicByTitles  = "Browse music by Titles";
        public const string UpdateTagForMusic = "Update tag for music";
        public const string AddMusicToPlaylist = "Add music to playlist";

        /// <summary>
        /// The Timeline, Place and Find groups each list photo&amp;video, photos, then videos,
        /// before their group-specific labels.
        /// </summary>
        public const string BrowsingPhotoAndVideoInTimeline = "Browsing photo&video in Timeline";
        public const string BrowsingPhotosInTimeline = "Browsing photos in Timeline";
        public const string BrowseVideosInTimeline = "Browse videos in Timeline";

        public const string BrowsingPhotoAndVideoInPlace = "Browsing photo&video in Place";
        public const string BrowsingPhotosInPlace = "Browsing photos in Place";
        public const string BrowseVideosInPlace = "Browse videos in Place";
        /// <summary>
        /// The Place stack label for photos; its video counterpart,
        /// DragUnassignedVideoToPlaceStack, sits in the album group below.
        /// </summary>
        public const string DragUnassignedPhotoToPlaceStack = "Drag unassigned Photo to Place stack";

        /// <summary>
        /// The face labels cover browsing and turning on face detection; BrowsingPhotosInFaces
        /// later is a separate plural form.
        /// </summary>
        public const string BrowsingPhotoInFace = "Browsing photo in Face";
        public const string SwitchOnFaceDetection = "Switch on Face Detection";

        public const string BrowsingPhotoAndVideoInFind = "Browsing photo&video in Find";
        public const string BrowsingPhotosInFind = "Browsing photos in Find";
        public const string BrowseVideosInFind = "Browse videos In Find";
        /// <summary>
        /// Tag selection in Find for photos and for videos; the photo&amp;video form is further
        /// down.
        /// </summary>
        public const string SelectAndClearTagForPhotosInFind = "Select/Clear tag for photos in Find";
        public const string SelectAndClearTagForVideosInFind = "Select/Clear tag for videos in Find";

        /// <summary>
        /// Album and group labels, with managing before browsing; from
        /// BrowsingVideosInPhotoAndVideo onward, the entries add video labels for other views such
        /// as Place and Find.
        /// </summary>
        public const string ManagePhotoAndVideoInAlbum = "Manage photo&video in Album";
        public const string ManagePhotoInAlbum = "Manage photo in Album";
        public const string ManageVideoInAlbum = "Manage video in Album";
        public const string ManagePhotoAndVideoInGroup = "Manage photo&video in Group";
        public const string ManagePhotoInGroup = "Manage photo in Group";
        public const string BrowsingPhotoAndVideoInAlbum = "Browsing photo&video in Album";
        public const string BrowsingPhotosInAlbum = "Browsing photos in Album";
        public const string BrowsingVideosInAlbum = "Browsing videos in Album";
        public const string BrowsingPhotosInGroup = "Browsing photos in Group";
        public const string BrowsingVideosInGroup = "Browsing videos in Group";
        public const string BrowsingVideosInPhotoAndVideo = "Browsing videos in Photo&Video";
        public const string BrowsingVideosInPlace = "Browsing videos in Place";
        public const string UpdatePlaceInfoForVideos = "Update Place info for Videos";
        public const string DragUnassignedVideoToPlaceStack = "Drag unassigned video to Place stack";
        public const string BrowsingVideosInFind = "Browsing videos in Find";

        /// <summary>
        /// Video tag and marker update labels; their photo and photo&amp;video counterparts are
        /// near the end of the class.
        /// </summary>
        public const string UpdateTagForVideos = "Update tag for videos";
        public const string UpdateMarkerForVideos = "Update marker for videos";
        public const string MarketBrowsing = "Market Browsing";
        
        /// <summary>
        /// Per-medium disc creation labels; CreateDVDDisc's text is "Create DVD-Video", not a
        /// phrase built from its name.
        /// </summary>
        public const string CreateDVDDisc       = "Create DVD-Video";
        public const string CreateAVCHD         = "Create AVCHD";
        public const string CreateBD            = "Create BD";
        public const string CreateJukeboxCD     = "Create Jukebox CD";
        public const string CreateJukeboxDVD    = "Create Jukebox DVD";
        public const string CreateJukeboxBD     = "Create Jukebox BD";
        public const string CreateCDDataDisc    = "Create CD Data Disc";
        public const string CreateDVDDataDisc   = "Create DVD Data Disc";
        public const string CreateBDDataDisc    = "Create BD Data Disc";
        
        /// <summary>
        /// Copy labels by medium; CopyDisc above is the general copy label.
        /// </summary>
        public const string CopyCDDisc = "Copy CD disc";
        public const string CopyDVDDisc = "Copy DVD disc";
        public const string CopyBDDisc = "Copy BD disc";
        
        /// <summary>
        /// Device sync labels per media type, ending with the combined photo&amp;video one.
        /// </summary>
        public const string SyncPhotoToDevice      = "Sync photo to device";
        public const string SyncVideoToDevice      = "Sync video to device";
        public const string SyncMusicToDevice      = "Sync music to device";
        public const string SyncMyPhotosToDevice   = "Sync my photos to device";
        public const string SyncMyVideosToDevice = "Sync my videos to device";
        public const string SyncMoviesToDevice = "Sync movies to device";
        public const string SyncTVShowsToDevice = "Sync TV Shows to device";
        public const string SyncPhotoAndVideoToDevice = "Sync photo&video to device";

        /// <summary>
        /// Browsing labels for the all-items view, My Photos and My Videos, Faces, and the music
        /// collection views.
        /// </summary>
        public const string BrowsingPhotoAndVideoInAllPhotoAndVideos = "Browsing photo&video in all Photo&Videos";
        public const string BrowsingPhotosInAllPhotoAndVideo = "Browsing photos in all Photo&Videos";
        public const string BrowsingVideosInAllPhotoAndVideos = "Browsing videos in all Photo&Videos";
        public const string BrowsingAllVideosInMyVideos = "Browsing all videos in My Videos";
        public const string BrowsingAllPhotosInMyPhotos = "Browsing all photos in My Photos";
        public const string BrowsingPhotosInFaces = "Browsing photos in Faces";
        public const string BrowsingMusicInMusicAlbums = "Browsing music in Music Albums";
        public const string BrowsingMusicInArtists = "Browsing music in Artists";
        public const string BrowsingMusicInGenres = "Browsing music in Genres";
        public const string BrowsingMusicInTitles = "Browsing music in Titles";
        public const string BrowsingMusicInPlaylists = "Browsing music in Playlists";

        /// <summary>
        /// Per-application NMB start labels; the suffixes NV, NMH, NRE, NBR and NE stay exactly as
        /// written.
        /// </summary>
        public const string StartNMBWithinNV = "Start NMB within NV";
        public const string StartNMBWithinNMH = "Start NMB within NMH";
        public const string StartNMBWithinNRE = "Start NMB within NRE";
        public const string StartNMBWithinNBR = "Start NMB within NBR";
        public const string StartNMBWithinNE = "Start NMB within NE";
        /// <summary>
        /// These handover labels are split by how files are handed over: drag and drop, written
        /// "D&amp;D" in the text, or the Add button.
        /// </summary>
        public const string HandoverFilesFromNMBToApplicationsViaDragAndDrop = "Handover files from NMB to applications via D&D";
        public const string HandoverFilesFromNMBToApplicationsViaAddButton = "Handover files from NMB to applications via Add button";

        /// <summary>
        /// Uses the plural "Albums"; BrowsingPhotoAndVideoInAlbum above is a different value.
        /// </summary>
        public const string BrowsingPhotoAndVideoInAlbums = "Browsing photo&video in Albums";

        /// <summary>
        /// Per-media cloud upload labels, separate from the single cloud upload label earlier.
        /// </summary>
        public const string UploadPhotoAndVideoToCloud = "Upload photo&video to cloud";
        public const string UploadPhotoToCloud = "Upload photo to cloud";
        public const string UploadVideoToCloud = "Upload Video to cloud";
        public const string UploadMusicToCloud = "Upload Music to cloud";
        public const string UploadEncodedSlideshowsToCloud = "Upload encoded slideshows to cloud";
        
        /// <summary>
        /// Two help labels, one with the word Click and one without, followed by the live guide
        /// label.
        /// </summary>
        public const string EllemexKnowhowClick = "Click Ellemex KnowHow PLUS";
        public const string EllemexKnowhowPlus = "Ellemex KnowHow PLUS"; 
        public const string EnableLiveGuide = "Enable Live Guide";
        /// <summary>
        /// Movie browsing labels; "Watch list" and "Watchlists" are two distinct texts, one per
        /// constant.
        /// </summary>
        public const string BrowsingMoviesInAllMovies = "Browsing movies in All Movies";
        public const string BrowsingAllMoviesInMovies = "Browsing all movies in Movies";
        public const string BrowsingMoviesInWatchList = "Browsing movies in Watch list";
        public const string BrowsingMoviesInWatchLists = "Browsing movies in Watchlists";

        /// <summary>
        /// Movie info lookup outcomes: from the menu, edited, found automatically by file or folder
        /// name, automatic lookup failed, manual, and manual lookup failed.
        /// </summary>
        public const string GetMovieInformationFromMenu = "Get movie information from menu";
        public const string EditMovieInformation = "Edit movie information";
        public const string AutoGotMovieInfoByFileName = "Auto got movie info by file name";
        public const string AutoGotMovieInfoByFolderName = "Auto got movie info by folder name";
        public const string FailedToAutoGetMovieInfo = "Failed to auto get movie info";
        /// <summary>
        /// Manually Got a movie metadata
        /// </summary>
        public const string ManuallyGotMetadataForAMovie = "Manually got metadata for a movie";
        public const string FailedToManuallyGetMovieInfo = "Failed to manually get movie info";

        /// <summary>
        /// TV show browsing labels, in the same shape as the movie browsing labels above.
        /// </summary>
        public const string BrowsingTVShowsInShows = "Browsing TV Shows in Shows";
        public const string BrowsingAllTVShowsInTVShows = "Browsing all TV Shows in TV Shows";
        public const string BrowsingTVShowsInWatchList = "Browsing TV Shows in Watch list";
        public const string BrowsingTVShowsInWatchLists = "Browsing TV Shows in Watchlists";

        /// <summary>
        /// TV show info lookup outcomes, which mirror the seven movie outcomes one for one.
        /// </summary>
        public const string GetTVShowInformationFromMenu = "Get TV Show information from menu";
        public const string EditTVShowInformation = "Edit TV Show information";
        public const string AutoGotTVShowInfoByFileName = "Auto got TV Show info by file name";
        public const string AutoGotTVShowInfoByFolderName = "Auto got TV Show info by folder name";
        public const string FailedToAutoGetTVShowInfo = "Failed to auto get TV Show info";
        /// <summary>
        /// Manually Got a TV Show metadata
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ATV")]
        public const string ManuallyGotMetadataForATVShow = "Manually got metadata for a TV Show";
        public const string FailedToManuallyGetTVShowInfo = "Failed to manually get TV Show info";

        /// <summary>
        /// Streaming labels for movies and TV shows, alongside the per-codec streaming labels.
        /// </summary>
        public const string StreamingMovies = "Streaming movies";
        public const string StreamingTVShows = "Streaming TV Shows";

        /// <summary>
        /// HDR file playback; the per-codec HDR support labels and the OFF, HWA and SW playback
        /// labels are near the end.
        /// </summary>
        public const string HDRFilePlayback = "HDR file playback";

        public const string UpdateAITag = "Update AI Tag";

        /// <summary>
        /// 8K playback and streaming labels, followed by playback with an AI option.
        /// </summary>
        public const string Playback8KVideoAtPC = "Playback 8K video at PC";
        public const string Streaming8KVideo = "Streaming 8K video";
        public const string PlayVideoWithAIOption = "Play video with AI option";

        public const string Rotate = "Rotate";
        public const string Flip = "Flip";
        public const string EnhancePhoto = "Enhance Photo";
        public const string AdjustPhoto = "Adjust Photo";
        public const string AddEffectToPhoto = "Add effect to photo";

        /// <summary>
        /// The text, not the constant's name, is what a caller receives, and the two name different
        /// things.
        /// </summary>
        public const string OpenWithCalmeVan = "Open with Ellemex PhotoSnap";

        /// <summary>
        /// Creating a new slideshow, as opposed to editing an existing one.
        /// </summary>
        public const string CreateNewSlideshow = "Create new Slide Show";
        public const string EditOldSlideshow = "Edit old Slide Show";

        public const string TrimVideo = "Trim video";
        public const string PlayMusicPlaylistAtPC = "Play music playlist at PC";
        public const string PlayMusicFileAtPC = "Play music file at PC";

        /// <summary>
        /// Streaming labels by media type; StreamingMusicFile is the single-file form.
        /// </summary>
        public const string StreamingVideo = "Streaming Video";
        public const string StreamingMusic = "Streaming Music";
        public const string StreamingPhoto = "Streaming Photo";
        public const string StreamingMusicFile = "Streaming music file";

        /// <summary>
        /// Playback of a photo, a video, a music file and a music list, first to a device, then to
        /// a receiver.
        /// </summary>
        public const string PlayPhotoToDevice = "Play photo to device";
        public const string PlayVideoToDevice = "Play video to device";
        public const string PlayMusicFileToDevice = "Play music file to device";
        public const string PlayMusicListToDevice = "Play music list to device";
        public const string PlayPhotoToReceiver = "Play photo to receiver";
        public const string PlayVideoToReceiver = "Play video to receiver";
        public const string PlayMusicFileToReceiver = "Play music file to Receiver";
        public const string PlayMusicListToReceiver = "Play music list to Receiver";

        public const string PurchaseProduct = "Purchase product";

        /// <summary>
        /// "[Video format]" is literal text, not a format slot, so string.Format leaves it as
        /// written; only the three {0} labels take an argument.
        /// </summary>
        public const string PlayVideoFormatAtPC = "Play [Video format] at PC";
        public const string PlayVideoFormatToReceiver = "Play [Video format] to Receiver";
        public const string PlayVideoFormatToDevice = "Play [Video format] to device";
        public const string StreamingVideoFormat = "Streaming [Video format]";
        
        /// <summary>
        /// Place and person update labels; photos and videos each have their own stack label.
        /// </summary>
        public const string UpdatePlaceStack = "Update Place stack";
        public const string UpdatePlaceInfoForPhotoAndVideo = "Update Place info for photo&video";
        public const string UpdatePlaceInfoForPhotos = "Update Place info for photos";
        public const string UpdatePlaceStackForPhotos = "Update Place stack for photos";
        public const string UpdatePlaceStackForVideos = "Update Place stack for videos";
        public const string UpdatePersonInfoForPhotos = "Update Person info for Photos";
        public const string DragPhotoToPerson = "Drag Photo to Person";

        /// <summary>
        /// Find tag selection and tag update labels for photo&amp;video and for photo.
        /// </summary>
        public const string SelectAndClearTagForPhotoAndVideoInFind = "Select/Clear tag for photo&video in Find";
        public const string UpdateTagForPhotoAndVideo = "Update tag for photo&video";
        public const string UpdateTagForPhoto = "Update tag for photo";

        /// <summary>
        /// Marker and rating labels per media type; UpdateMarkerForPhotos's text reads "my photos".
        /// </summary>
        public const string UpdateMarkerForPhotoAndVideo = "Update marker for photo&video";
        public const string UpdateMarkerForPhotos = "Update marker for my photos";
        public const string RatingPhotoAndVideo = "Rating photo&video";
        public const string RatingPhoto = "Rating photo";
        public const string RatingVideo = "Rating video";
        public const string UpdateMarkerForMusic = "Update marker for music";
        public const string RatingMusic = "Rating music";
        /// <summary>
        /// Movie and TV show update labels, split by whether online info is ready; each text joins
        /// "title" and "online" with an underscore.
        /// </summary>
        public const string UpdateMovieTitleOnlineInfoReady = "Update movie title_online info ready";
        public const string UpdateMovieTitleOnlineInfoNotReady = "Update movie title_online info not ready";
        public const string UpdateMarkerForMovies = "Update marker for movies";
        public const string RatingMovies = "Rating movies";
        public const string UpdateTVShowTitleOnlineInfoReady = "Update TV Show title_online info ready";
        public const string UpdateTVShowTitleOnlineInfoNotReady = "Update TV Show title_online info not ready";
        public const string UpdateMarkerForTVShows = "Update marker for TV Shows";
        public const string RatingTVShows = "Rating TV Shows";
        
        /// <summary>
        /// A format string with its slot in the middle: string.Format(ImportFromWatchFolder,
        /// "photos") gives "Import photos from watch folder".
        /// </summary>
        public const string ImportFromWatchFolder = "Import {0} from watch folder";
        
        /// <summary>
        /// HDR support per codec, followed by the playback mode labels; HWA and SW appear in the
        /// text as written.
        /// </summary>
        public const string HDRSupportForH264 = "HDR support for H.264";
        public const string HDRSupportFor10BitAVC = "HDR support for 10bit AVC";
        public const string HDRSupportForH265 = "HDR support for H.265";
        public const string HDROffPlayback = "HDR OFF playback";
        public const string HDRHardwarePlayback = "HDR HWA playback";
        public const string HDRSoftwarePlayback = "HDR SW playback";
        /// <summary>
        /// The last {0} format string: string.Format(MoveFromTagName, "Favorites") gives "Move from
        /// Favorites", the counterpart of MoveToTagName.
        /// </summary>
        public const string MoveFromTagName = "Move from {0}";
        /// <summary>
        /// SuppressMessage only silences the code-analysis rule CA1704 for the word Upscaling, and
        /// it changes nothing at run time.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Upscaling")]
        public const string AIImageUpscaling = "AI Image Upscaling";
        /// <summary>
        /// Playback at the PC with AI upscaling on; the next label covers the off case and carries
        /// its own suppression.
        /// </summary>
        public const string PlayWithAIUpScalingAtPC = "Play with AI upscaling enabled at PC";
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Upscaling")]
        public const string PlayWithoutAIUpscalingAtPC = "Play without AI upscaling at PC";
    }
}
