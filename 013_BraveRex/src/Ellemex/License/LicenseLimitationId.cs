/*
 * Assigns a fixed int code to each named license limitation. Most members carry explicit values. A
 * member without one takes the previous member's value plus one, so each run of unassigned names
 * continues a numbered sequence. Values rise strictly from top to bottom, so no two members share
 * a value. Some numbers between them have no name, and the whole list lies between the negative
 * LicenseLim_Min and LicenseLim_Max.
 */
namespace Ellemex.License
{
    /// <summary>
    /// The underlying type is int, and default(LicenseLimitationId) is LicenseLim_Invalid because
    /// that member is 0. Casting an int that has no member here, such as 1, still succeeds but
    /// gives an unnamed value for which Enum.IsDefined returns false.
    /// </summary>
    public enum LicenseLimitationId
    {
        /// <summary>
        /// The lowest member and the only negative one; every other member is 0 or above.
        /// </summary>
        LicenseLim_Min = -272, /* 0xFFFFFED0   32 bit */
        /// <summary>
        /// 1 to 5 have no name between this and the next member.
        /// </summary>
        LicenseLim_Invalid = 0,
        LicenseLim_AC3_2ChDecoding = 6,
        LicenseLim_AC3_5_1Decoding = 7,
        LicenseLim_Crossfading = 9,
        LicenseLim_MaxRecorders = 11,
        LicenseLim_ProLogicDecoding = 33,
        LicenseLim_AC3_2ChEncoding = 34,
        LicenseLim_HEAACEncoding = 36,
        LicenseLim_HEAACDecoding = 37,
        LicenseLim_MPEGAudioDecoding = 40,
        LicenseLim_BootableCompilation = 43,
        LicenseLim_MixedModeCompilation = 44,
        LicenseLim_EllemexExpress_MoreButton = 47,
        LicenseLim_SaveTracks = 48,
        LicenseLim_AMR_NBDecoding = 57,
        LicenseLim_AVC_H264_Decoding = 58,
        LicenseLim_LightScribe = 60,
        LicenseLim_CPRM_Read = 62,
        LicenseLim_EllemexUpsampling = 66,
        LicenseLim_EllemexDownsampling = 67,
        LicenseLim_EllemexHeadphone = 68,
        LicenseLim_EllemexVirtual = 69,
        /// <summary>
        /// Unassigned, so it takes 70, one past EllemexVirtual. The eleven unassigned names after
        /// it count on up to MPEGAudioEncoding at 81.
        /// </summary>
        LicenseLim_AC3_5_1ChEncoding,
        LicenseLim_AVC_H264_Encoding,
        LicenseLim_MPEG4VideoEncoding,
        LicenseLim_MPEG4VideoDecoding,
        LicenseLim_MPEG1VideoDecoding,
        LicenseLim_MPEG2VideoDecoding,
        LicenseLim_MP3Decoding,
        LicenseLim_LCAACDecoding,
        LicenseLim_PSAACDecoding,
        LicenseLim_SPDIF_Output,
        LicenseLim_MPEG1VideoEncoding,
        LicenseLim_MPEGAudioEncoding,
        /// <summary>
        /// The explicit 82 equals what numbering would have given after 81, so 70 to 82 run without
        /// a gap. 83 is skipped.
        /// </summary>
        LicenseLim_LPCMEncoding = 82,
        LicenseLim_LCAACEncoding = 84,
        /// <summary>
        /// Takes 85, one after LCAACEncoding = 84.
        /// </summary>
        LicenseLim_PSAACEncoding,
        LicenseLim_SiteLicenseTools = 87,
        LicenseLim_MP3ProCoding = 93,
        LicenseLim_Sony_PSP_Profil = 96,
        LicenseLim_HDA_2Ch_Decoding = 100,
        LicenseLim_HDA_5_1Ch_Decoding = 101,
        LicenseLim_LLS = 106,
        LicenseLim_NVE_RecordDirectlyToDVD = 107,
        LicenseLim_SerialVisibility = 109,
        LicenseLim_VFRRecording = 110,
        LicenseLim_NBR_EncodeFiles = 119,
        LicenseLim_OggVorbis = 123,
        LicenseLim_NBR_IsoCompilation = 131,
        /// <summary>
        /// This is 138, after DvdVideoCompilation at 137, counted from the explicit 136. The names
        /// above it, AudioCD, CDExtra and CDCopy, take 132 to 134, and 135 is unnamed.
        /// </summary>
        LicenseLim_NBR_AudioCD,
        LicenseLim_NBR_CDExtra,
        LicenseLim_NBR_CDCopy,
        LicenseLim_NBR_IsoUdfCompilation = 136,
        LicenseLim_NBR_DvdVideoCompilation,
        LicenseLim_NBR_BurnFromImage,
        LicenseLim_NBR_UDFCompilation = 140,
        /// <summary>
        /// Takes 141, leaving 139 unnamed between BurnFromImage and UDFCompilation.
        /// </summary>
        LicenseLim_NBR_JukeBoxCompilation,
        LicenseLim_BD_MV_REC = 149,
        LicenseLim_VC1_decoding = 152,
        LicenseLim_AACS_READ = 154,
        /// <summary>
        /// 155, and MMC below is 156, both counted from AACS_READ = 154.
        /// </summary>
        LicenseLim_AACS_WRITE,
        LicenseLim_MMC,
        LicenseLim_BD_BDJ_Dec = 159,
        LicenseLim_BD_AV_DEC = 161,
        LicenseLim_MPEG2VideoEncoding = 164,
        LicenseLim_AVCHD_Playback = 177,
        /// <summary>
        /// 178, one past AVCHD_Playback.
        /// </summary>
        LicenseLim_AVCHD_Authoring,
        LicenseLim_MP3Coding = 189,
        LicenseLim_H263Decoding = 191,
        LicenseLim_H263Encoding = 192,
        /// <summary>
        /// 193, because the member above is explicitly 192.
        /// </summary>
        LicenseLim_VP6Decoding,
        LicenseLim_WebCommunitySupport = 197,
        LicenseLim_BD_MV_DEC = 201,
        LicenseLim_OS_Windows = 206,
        /// <summary>
        /// 207, one after OS_Windows.
        /// </summary>
        LicenseLim_OS_Linux,
        LicenseLim_ProductRegistrationMode = 213,
        /// <summary>
        /// 214, one after ProductRegistrationMode.
        /// </summary>
        LicenseLim_Gracenote_CDID,
        LicenseLim_Gracenote_Album_art = 225,
        LicenseLim_Gracenote_FileID = 229,
        LicenseLim_BIU_Autobackup_OnlineBackup = 263,
        LicenseLim_BIU_Backup_AdvancedBackupMethods = 266,
        /// <summary>
        /// 267, with FileFilterProfiles at 268. 269 has no name before MultipleTargets = 270, and
        /// OnlineStorage follows it at 271.
        /// </summary>
        LicenseLim_BIU_Backup_AdvancedOptions,
        LicenseLim_BIU_Backup_FileFilterProfiles,
        LicenseLim_BIU_Backup_MultipleTargets = 270,
        LicenseLim_BIU_Backup_OnlineStorage,
        LicenseLim_BIU_DriveBackup_CreateAdvancedDisasterRecoveryMedia = 273,
        /// <summary>
        /// Counting from 273, this is 274, then FileExtractFromHDDImage 275, Restore 276 and
        /// AdvancedEncryption 277. 278 is unnamed.
        /// </summary>
        LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia,
        LicenseLim_BIU_DriveBackup_FileExtractFromHDDImage,
        LicenseLim_BIU_DriveBackup_Restore,
        LicenseLim_BIU_General_AdvancedEncryption,
        LicenseLim_BIU_General_BackupButtonSupport = 279,
        LicenseLim_BIU_Module_DriveBackup = 286,
        LicenseLim_BIU_Module_FileBackup,
        LicenseLim_BIU_Module_Syncing,
        LicenseLim_UpgradeButton = 302,
        LicenseLim_NBR_CheckPoint_Compilation = 307,
        /// <summary>
        /// 308, with NRA_HDD at 309 and NRA_UnlimitedFiles at 310, counted from
        /// CheckPoint_Compilation = 307.
        /// </summary>
        LicenseLim_NRA_ODD,
        LicenseLim_NRA_HDD,
        LicenseLim_NRA_UnlimitedFiles,
        LicenseLim_MultiDiscCompilation = 331,
        /// <summary>
        /// 332, after MultiDiscCompilation = 331. The next three names take 333 to 335.
        /// </summary>
        LicenseLim_NRA_MaximumFilesToRecover,
        LicenseLim_BDMV_Compilation,
        LicenseLim_AVCHD_DVD_Compilation,
        LicenseLim_AVCHD_BD_Compilation,
        LicenseLim_NV_VideoEditing = 342,
        LicenseLim_NV_KeyframeHandling,
        LicenseLim_NV_ExportMovie,
        LicenseLim_NV_AdvancedMenuAuthoring,
        LicenseLim_NV_DV_HDV_TapeScan,
        LicenseLim_NV_VR_DiscEditing_Authoring,
        /// <summary>
        /// 348, the last of the run from NV_VideoEditing = 342. 349 is unnamed before the explicit
        /// 350.
        /// </summary>
        LicenseLim_NV_FinalizeVRDisc,
        LicenseLim_NVE_CaptureVideoToHDD = 350,
        LicenseLim_EnableUsageStatistics = 358,
        LicenseLim_FLACEncoding = 362,
        LicenseLim_AIFFEncoding,
        LicenseLim_APEEncoding,
        /// <summary>
        /// 365 follows the three encoder names at 362 to 364, and the decoder names after it take
        /// 366 to 368. Inserting a name anywhere in an unassigned run renumbers every unassigned
        /// name below it, up to the next explicit value.
        /// </summary>
        LicenseLim_NoEULADisplay,
        LicenseLim_FLACDecoding,
        LicenseLim_AIFFDecoding,
        LicenseLim_APEDecoding,
        LicenseLim_MediaHub_Music_File_Playback = 374,
        /// <summary>
        /// 375. This run from 374 ends with VCD_Playback at 380.
        /// </summary>
        LicenseLim_Audio_CD_Playback,
        LicenseLim_MediaHub_CD_Ripping,
        LicenseLim_MediaHub_Audio_CD_Burning,
        LicenseLim_MediaHub_Video_File_Playback,
        LicenseLim_DVD_Video_SVCD_Playback,
        LicenseLim_VCD_Playback,
        LicenseLim_MediaHub_Advanced_Editing_and_Authoring = 383,
        /// <summary>
        /// 384. The unassigned names after it count up to MediaHub_BD_Authoring at 392, and 393 is
        /// unnamed.
        /// </summary>
        LicenseLim_MediaHub_MP3_Disc_Burning,
        LicenseLim_AVCREC_Playback,
        LicenseLim_BIU_DesktopIcon,
        LicenseLim_NCC_OnlineUpdate,
        LicenseLim_NCC_AutoUpdate,
        LicenseLim_MediaHub_Upload,
        LicenseLim_NCC_ShowBetaUpdates,
        LicenseLim_MediaHub_DeviceSyncing,
        LicenseLim_MediaHub_BD_Authoring,
        LicenseLim_SecurDisc_DigitalSignature = 394,
        /// <summary>
        /// 395. This run from 394 ends with BIU_ShowToolsMenu at 401, and 402 has no name before
        /// 403.
        /// </summary>
        LicenseLim_SecurDisc_Unlimited_Password,
        LicenseLim_SecurDisc_Unlimited_Redundancy,
        LicenseLim_SecurDisc_CD_Compilation,
        LicenseLim_SecurDisc_BD_Compilation,
        LicenseLim_SecurDisc_DVD_Compilation,
        LicenseLim_NV_BackgroundRendering,
        LicenseLim_BIU_ShowToolsMenu,
        LicenseLim_BIU_Compression = 403,
        /// <summary>
        /// 404, one past BIU_Compression.
        /// </summary>
        LicenseLim_MediaHub_EnableShopLink,
        LicenseLim_ProductDependency_AllowBlurayDiscPlaybackPlugin_ForEssAndLiteVersion = 412,
        /// <summary>
        /// 413. This run from 412 ends with AllowAdditionalNVContentPacks at 416.
        /// </summary>
        LicenseLim_ProductDependency_AllowBlurayDiscPlaybackPlugin_ForFullVersion,
        LicenseLim_ProductDependency_AllowEllemexMoveItPlugin_ForEssAndLiteVersion,
        LicenseLim_ProductDependency_AllowEllemexMoveItPlugin_ForFullVersion,
        LicenseLim_ProductDependency_AllowAdditionalNVContentPacks,
        LicenseLim_MediaHub_FaceRecognition = 420,
        /// <summary>
        /// 421, then Geotagging at 422. 423 is unnamed.
        /// </summary>
        LicenseLim_MediaHub_DataBurning_DiscCopy,
        LicenseLim_Geotagging,
        LicenseLim_MediaHub_Photo_book = 424,
        /// <summary>
        /// 425. This run from 424 ends with MediaHub_Advertising at 429, and 430 to 458 are
        /// unnamed.
        /// </summary>
        LicenseLim_MediaHub_Store,
        LicenseLim_MediaHub_ShowDisableAutoUpdateOption,
        LicenseLim_MediaHub_Auto_Update,
        LicenseLim_MediaHub_Start_Page_Toggle,
        LicenseLim_MediaHub_Advertising,
        LicenseLim_MediaHub_Start_Page_Advertising = 459,
        /// <summary>
        /// 460 is also what numbering would give after 459. Apple and Microsoft take 461 and 462,
        /// and 463 is unnamed.
        /// </summary>
        LicenseLim_Recode_Profiles_Sony = 460,
        LicenseLim_Recode_Profiles_Apple,
        LicenseLim_Recode_Profiles_Microsoft,
        LicenseLim_Recode_NoWatermark = 464,
        /// <summary>
        /// 465, in the run from 464 that ends with KwikMedia_MiniHub at 484, so the explicit
        /// Recode_Playback = 485 continues it with no gap or clash.
        /// </summary>
        LicenseLim_Recode_RecodeDisks,
        LicenseLim_Recode_ImportDVD,
        LicenseLim_Recode_ImportBD,
        LicenseLim_Recode_ImportAVCHD,
        LicenseLim_Recode_ImportAudioCD,
        LicenseLim_Recode_ConvertMediaFiles,
        LicenseLim_Recode_ImportLocalMediaFiles,
        LicenseLim_Recode_ImportFromWeb,
        LicenseLim_Recode_EditProfiles,
        LicenseLim_Recode_SaveProfiles,
        LicenseLim_Recode_EditVideo,
        LicenseLim_Recode_MultipleJobs,
        LicenseLim_Recode_CustomMode,
        LicenseLim_Recode_JoinFiles,
        LicenseLim_Recode_UnlimitedLength,
        LicenseLim_MP3HDDecoding,
        LicenseLim_MP3HDEncoding,
        LicenseLim_HDAACDecoding,
        LicenseLim_HDAACEncoding,
        LicenseLim_KwikMedia_MiniHub,
        LicenseLim_Recode_Playback = 485,
        LicenseLim_SecurDisc_SurfaceScan = 486,
        LicenseLim_BIU_Backup_NAS = 487,
        LicenseLim_BIU_Backup_LIVEBackup = 488,
        LicenseLim_NV_Expert_ExpressVideoEffects = 489,
        LicenseLim_NV_Basic_ExpressVideoEffects = 490,
        LicenseLim_NV_Expert_AdvancedVideoEffects = 491,
        LicenseLim_NV_Basic_AdvancedVideoEffects = 492,
        LicenseLim_NV_Expert_ExpressAudioEffects = 493,
        LicenseLim_NV_Basic_ExpressAudioEffects = 494,
        LicenseLim_NV_Expert_AdvancedAudioEffects = 495,
        LicenseLim_NV_Basic_AdvancedAudioEffects = 496,
        LicenseLim_NV_Expert_VideoTransitions = 497,
        LicenseLim_NV_Basic_VideoTransitions = 498,
        LicenseLim_NV_Expert_TextEffects = 499,
        LicenseLim_NV_Basic_TextEffects = 500,
        LicenseLim_NV_AdvancedVideoEditing = 501,
        LicenseLim_MobileSync_GmailSync = 502,
        LicenseLim_MobileSync_AdvertiseSubscriptions = 503,
        LicenseLim_MobileSync_MagicFolderSync = 504,
        LicenseLim_MediaHub_DeviceSyncBasic = 505,
        LicenseLim_MediaHub_DragAndDropItems = 506,
        LicenseLim_MediaHub_PlaylistAlbumItems = 507,
        LicenseLim_MediaHub_PlaylistAlbumCount = 508,
        /// <summary>
        /// 509 has no name before this value.
        /// </summary>
        LicenseLim_NV_VideoStabilization = 510,
        LicenseLim_Recode_BlurayRipping = 511,
        LicenseLim_Recode_DownloadFromVideoCommunities = 512,
        LicenseLim_UpgradeMessageToNextVersion = 513,
        LicenseLim_NV_FilmEffects = 514,
        LicenseLim_ShowGettingStartedDialogs = 515,
        LicenseLim_MVC_decoding = 516,
        /// <summary>
        /// 517. The run from 516 ends with Verance at 526, so the explicit NV_RhythmSnap = 527
        /// continues it with no gap or clash.
        /// </summary>
        LicenseLim_MediaHub_UPnP_Steaming,
        LicenseLim_MediaHub_UPnP_Browsing,
        LicenseLim_MediaHub_UPnP_EnableVirtualFolders,
        LicenseLim_Webbased_trial_dialog,
        LicenseLim_BIU_Burning,
        LicenseLim_NV_Burning,
        LicenseLim_NR_Burning,
        LicenseLim_SoundTrax_Burning,
        LicenseLim_AACS_new,
        LicenseLim_Verance,
        LicenseLim_NV_RhythmSnap = 527,
        LicenseLim_NV_TiltShift = 528,
        LicenseLim_NV_MotionTiltShiftTemplates = 529,
        LicenseLim_NV_CreateOwnEffects = 530,
        LicenseLim_NV_SeamlessMusic = 531,
        LicenseLim_NV_UltraHD = 532,
        LicenseLim_NV_HD_Upscaling = 533,
        LicenseLim_NV_UHD_Upscaling = 534,
        LicenseLim_Recode_Import_Ultra_HD = 535,
        LicenseLim_MediaHub_PlayToTV = 536,
        LicenseLim_MediaHub_SlideshowToTV = 537,
        LicenseLim_RedLaser_burning = 538,
        LicenseLim_BlueLaser_burning = 539,
        LicenseLim_unlimited_burning = 540,
        LicenseLim_NV_unlimited_file_and_disc_output = 541,
        LicenseLim_4K_Playback = 542,
        LicenseLim_Language_All = 543,
        LicenseLim_Language_ChineseSimplified = 544,
        LicenseLim_AirLink = 545,
        LicenseLim_ProductDependency_AllowEllemex2015PlatinumUpgrade = 546,
        LicenseLim_EnableGoogleAnalytics = 547,
        LicenseLim_CloudAccess = 548,
        LicenseLim_ProductDependency_AllowEllemex2016PlatinumUpgrade = 549,
        LicenseLim_AC3_Decoding_Encoding = 550,
        LicenseLim_EllemexIAM_Allowed = 551,
        LicenseLim_QuickStart_Allowed_In_Launcher = 552,
        LicenseLim_4K_Theme = 553,
        LicenseLim_NMH_MovieTV = 554,
        LicenseLim_NMH_NVS_Allowed = 555,
        LicenseLim_H265_Decoding = 556,
        LicenseLim_ProductDependency_AllowEllemex2017PlatinumUpgrade = 557,
        LicenseLim_NMH_Import_Content = 558,
        LicenseLim_BackItUp_Restore = 559,
        LicenseLim_BackItUp_OldversionRestore = 560,
        LicenseLim_BackItUp_3rdPartyCloud = 561,
        LicenseLim_BackItUp_Archive = 562,
        LicenseLim_BackItUp_BackupToODD = 563,
        LicenseLim_NMH_NDM_Allowed = 564,
        LicenseLim_916_Option_Allowed = 565,
        LicenseLim_H265_HEVC_Rext_Decoding = 566,
        LicenseLim_SecurDisc_NoEncryption = 567,
        LicenseLim_NDM_RemoveImages = 568,
        LicenseLim_HE_PS_AAC_Encoding = 569,
        LicenseLim_HD_AAC_Decoding_Encoding = 570,
        LicenseLim_HE_LC_PS_AAC_Decoding = 571,
        LicenseLim_LC_AAC_Encoding = 572,
        LicenseLim_ProductDependency_AllowEllemex2018PlatinumUpgrade = 573,
        LicenseLim_ProductDependency_AllowEllemex2019PlatinumUpgrade = 574,
        LicenseLim_Active_DriveSpan = 575,
        LicenseLim_NMH_OneDrive_OnDemand = 576,
        LicenseLim_ProductDependency_AllowEllemex2020PlatinumUpgrade = 577,
        LicenseLim_usable_365 = 578,
        LicenseLim_Event_Log = 579,
        LicenseLim_AI_Tags = 580,
        LicenseLim_APT_Unlimited_Detect = 581,
        LicenseLim_BIU_WebDAV = 582,
        LicenseLim_NBR_ForensicCopy = 583,
        LicenseLim_APT_SaveTag = 584,
        LicenseLim_APT_CopyFolder = 585,
        LicenseLim_APT_Tag_NMH = 586,
        /// <summary>
        /// One above the highest other member, APT_Tag_NMH = 586. A new member given 587 would
        /// share Max's value, which C# allows without error.
        /// </summary>
        LicenseLim_Max = 587, /* 0x0000024B   32 bit */
    };
}
