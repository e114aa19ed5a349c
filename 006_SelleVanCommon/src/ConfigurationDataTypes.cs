/*
 * Declares the enumerations in which commands, dialogs, page steps, AVCHD write targets,
 * background rendering, drag states, project types, filters and video or audio formats are passed
 * around the program. Every type except FullScreenMode starts at zero, so a field that is never
 * assigned reads as its first member, and members without an initializer count up by one from the
 * member before them. Many members are aliases that repeat an earlier value under another name.
 * Wherever a member with a new value follows an alias, that member is numbered explicitly, so
 * counting doesn't resume from the alias. AssetFormatFactor and ExtSampleFormat are bit flags
 * meant to be combined with OR; the others hold one value at a time.
 */
namespace SelleVan.Common
{
    using System;
    using SelleVan.Common.Resources;

    #region AMCCommands
    /// <summary>
    /// The first block is counted in declaration order from 0 to 60. Inserting a member inside it
    /// shifts every later value, including AMC_PROFILE_Command, which is computed from
    /// Export_SetSubtitleAttachment.
    /// </summary>
    public enum AMCCommandId
    {
        /// <summary>
        /// Because MainWndLoaded is 0, an AMCCommandId that is never assigned reads as
        /// MainWndLoaded rather than as "no command".
        /// </summary>
        MainWndLoaded = 0,
        HostWndLoaded,
        HostWndUnLoaded,
        StartProject,
        StartMovieProject,
        PrepareExport,
        StartExport,
        AbortExport,
        CanExit,
        ConfirmEndSession,
        Undo,
        Redo,
        OpenProject_NV,
        OpenProject_Image,
        OpenProject_WLMM,
        SaveProject,
        SaveAsProject,
        CaptureToHardDisk,
        BurnAgain,
        ModifyAuthoringProject,
        CaptureToDisc,
        DiscImportProject,
        StartNewProject,
        EditCurrentDisc,
        CaptureToDiscAgain,
        EndBurn,
        MainWndClosed,
        DropZoneDropped,
        ContentInstallCheck,
        ApplicationSettingChanged,
        HasTitles,
        AutoSaveProject,
        MainWndPreLoaded,
        SwitchDiscFormat,
        DiscFormatSwitched,
        ConfirmSaveDocChanges,
        StartPageLoaded,
        EditingPageLoaded,
        StartHandoverDVDPAL,
        StartHandoverDVDNTSC,
        StartHandoverBDPAL,
        StartHandoverBDNTSC,
        SavePackagedProject,
        SaveTemplateProject,
        OpenProject_Template,
        Export_SelectExportTypeChanged,
        Export_SelectFormatChanged,
        Export_SelectProfileChanged,
        Export_SelectPriorityChanged,
        Export_COPYDATA_MSG,
        Export_Server_HWND,
        Export_BrowseOutputFile,
        Export_PromptVSR,
        Export_ExportFinish,
        Export_ConfigureProfile,
        Export_ConfigureProfileDone,
        Export_ProfileUserChange,
        Export_PrepareConfigureProfile,
        PageSwitched,
        RefreshExportTitle,
        Export_SetSubtitleAttachment,

        // The names the video editor's pages use for the commands above.
        CmdId_StartProject = StartProject,
        /// <summary>
        /// Each alias holds its target's number. For example, Save and CmdId_SaveProject both equal
        /// SaveProject (15), so a switch can't list two of them as separate cases, and
        /// Enum.ToString on such a value may return any of its names.
        /// </summary>
        CmdId_SaveProject = SaveProject,
        CmdId_SaveAsProject = SaveAsProject,
        CmdId_CaptureToHardDisk = CaptureToHardDisk,
        CmdId_BurnAgain = BurnAgain,
        CmdId_ModifyAuthoringProject = ModifyAuthoringProject,
        CmdId_StartNewProject = StartNewProject,
        CmdId_EditCurrentDisc = EditCurrentDisc,
        CmdId_CaptureToDiscAgain = CaptureToDiscAgain,
        CmdId_ImportWindowsLiveMovieMakerProject = OpenProject_WLMM,
        Save = SaveProject,
        SaveAs = SaveAsProject,
        EId_ProgressDlg_AutoSaveProject = AutoSaveProject,
        EId_ChooseDiscType_SwitchDiscFormat = SwitchDiscFormat,
        AMC_CMD_CHANGE_EXPORT_TYPE = Export_SelectExportTypeChanged,
        AMC_CMD_SELECT_FORMAT = Export_SelectFormatChanged,
        AMC_CMD_SELECT_PROFILE = Export_SelectProfileChanged,
        AMC_CMD_TRANS_PRIORITY_CHANGED = Export_SelectPriorityChanged,
        AMC_CMD_OPEN_PROMPT_VSR = Export_PromptVSR,
        AMC_CMD_CONFIGURE_PROFILE_RES = Export_ConfigureProfileDone,
        OutputBrowse = Export_BrowseOutputFile,

        // Commands of the video editor's pages that have no number above.
        AMC_PROFILE_Command = Export_SetSubtitleAttachment + 1,
        /// <summary>
        /// AMC_PROFILE_Command is 61 and this member is 62. The explicit start matters: without it,
        /// counting would resume after OutputBrowse (51) and give 52, the value of
        /// Export_PromptVSR.
        /// </summary>
        AMC_CMD_ADD_EXPORTED_SUBTITLE_API_INFO,
        AMC_CMD_COMMIT_CURRENT_SUBTITLE_EDIT,
        AddMediaFileInDrag,
        ApplyOtherPage,
        ApplyPage,
        CanExecuteQueryWithCurrentTimeline,
        ChangeGroupType,
        ClearAllCommands,
        CloseApplication,
        CmdId_EditProject,
        CmdId_Export,
        CmdId_GetIAMSolution,
        CmdId_ImportProject,
        CmdId_QueryModifyAuthoringProject,
        CmdId_RecordDirectlyToDisc,
        CmdId_WriteToEditableDVD,
        ConfigureExport,
        CreateChaptersRedo,
        CreateChaptersUndo,
        CreateControl,
        CreateMediaRedo,
        CreateMediaUndo,
        CreatePageExport,
        DestroyControl,
        DirectionFlag,
        DoCopyData,
        EId_ChooseDiscType_CreateBurnProject,
        EId_ChooseDiscType_SelectBurnDevice,
        EId_ChooseDiscType_SwitchTo,
        EId_MainMenu_GetProjectAutoSaveState,
        ExecEllemexScript,
        ExecuteCancel,
        FileRename,
        FileSave,
        FinalizeToExit,
        GetPageManager,
        JumpExportPage,
        MainOpenMtProject,
        MainSaveConfiguration,
        NTV_WM_Create_Project_Complete,
        NextPageToShowExecuteTargetDiskSpace,
        RestorePathToMakeMovieBDNTSC,
        RestorePathToMakeMovieBDPAL,
        RestorePathToMakeMovieDVDNTSC,
        RestorePathToMakeMovieDVDPAL,
        /// <summary>
        /// UpdateNEADV_XMLData is the last value, 107. A command added after it gets 108 and leaves
        /// every existing number unchanged.
        /// </summary>
        UpdateNEADV_XMLData,
    }

    /// <summary>
    /// The dialogs are numbered 0 to 11 in declaration order, so EraseDiscDlg is the value of an
    /// unassigned field.
    /// </summary>
    public enum AMCDialogId
    {
        EraseDiscDlg = 0,
        DiscInfoDlg,
        KeysDlg,
        HelpDlg,
        DelEmptyMovieDlg,
        FinalizeDiscDlg,
        MakeCoverDlg,
        AppSettingDlg,
        RecordingFormatDlg,
        KwikMediaDlg,
        TitleWizardDialog,

        // The video editor's header names this dialog; it has no number above.
        BurnDiscImageDlg,
    }

    /// <summary>
    /// The page commands run from GetPreviousPageID (0) to GetOriginalStartPageType (8). Inserting
    /// a member in the middle renumbers every member after it.
    /// </summary>
    public enum AMCPageCmdId
    {
        GetPreviousPageID = 0,
        GetNextPageID,
        GetPageReturnCode,
        SetCurAndPrePage,
        NextPage,
        PreviousPage,
        GetStartPageType,
        SwitchPage,
        GetOriginalStartPageType,
    }

    /// <summary>
    /// UnknownCmd is the zero default, and Server is another name for ServerCmd (1).
    /// </summary>
    public enum CmdType
    {
        UnknownCmd = 0,
        ServerCmd,
        Server = ServerCmd,
    }
    #endregion AMCCommands

    #region AVCHDMedium_Mode
    /// <summary>
    /// AVCHDMM_None is 0, and the five write targets are 1 to 5.
    /// </summary>
    public enum AVCHDMedium_Mode
    {
        AVCHDMM_None = 0,
        AVCHDMM_WriteToDisc,
        AVCHDMM_WriteToFolder,
        AVCHDMM_WriteToMemoryStick,
        AVCHDMM_WriteToSDCard,
        AVCHDMM_WriteToUSBStick,

        // The names the video editor's pages use for the same values.
        AVCHDMedium_Mode_Invalid = -1,
        /// <summary>
        /// AVCHDMedium_Mode_Invalid is -1, outside the 0 to 5 range. Each member after it is set
        /// explicitly; an uninitialized member placed right after it would take 0 and collide with
        /// AVCHDMM_None.
        /// </summary>
        AVCHDMedium_Mode_Disc = AVCHDMM_WriteToDisc,
        AVCHDMedium_Mode_Hd = AVCHDMM_WriteToFolder,
        AVCHDMedium_Mode_Memory_Stick = AVCHDMM_WriteToMemoryStick,
        AVCHDMedium_Mode_SD_Card = AVCHDMM_WriteToSDCard,
        AVCHDMedium_Mode_USB_Stick = AVCHDMM_WriteToUSBStick,
        /// <summary>
        /// OnDVD and OnDiscDrive both equal AVCHDMM_WriteToDisc (1), so code that receives the
        /// value can't tell which name the caller used.
        /// </summary>
        OnDVD = AVCHDMM_WriteToDisc,
        OnDiscDrive = AVCHDMM_WriteToDisc,
        OnHardDrive = AVCHDMM_WriteToFolder,
        OnMemoryStick = AVCHDMM_WriteToMemoryStick,
        OnSDCard = AVCHDMM_WriteToSDCard,
        OnUSBStick = AVCHDMM_WriteToUSBStick,
    }
    #endregion AVCHDMedium_Mode

    #region BGRendering
    /// <summary>
    /// DV is 0, so it is what an unassigned codec field holds.
    /// </summary>
    public enum BGRenderingCodec
    {
        DV = 0,
        Mpeg2,
    }

    public enum BGRenderingMode
    {
        Idle = 0,
        Always,
        Never,
    }

    /// <summary>
    /// Started is 0, so a state that is never assigned reads as Started, not as Stopped.
    /// </summary>
    public enum BGRenderingState
    {
        Started = 0,
        Stopped,
        Running,
        Completed,
    }
    #endregion BGRendering

    #region DefaultScaleType
    /// <summary>
    /// FitToScreen is 0 and is what an unassigned field holds.
    /// </summary>
    public enum DefaultScaleType
    {
        FitToScreen = 0,
        ScaleAndFit,
        OriginalSize,
    }
    #endregion DefaultScaleType

    #region DragStatus
    /// <summary>
    /// NotAllowed through Replace are 0 to 4. The members after the aliases are numbered 5 to 8
    /// explicitly.
    /// </summary>
    public enum DragStatus
    {
        NotAllowed = 0,
        Move,
        Add,
        ReplacePlaceholder,
        Replace,
        // 040's names of the same states.
        None = NotAllowed,
        /// <summary>
        /// AddNew and NewFile both equal Add (2), None equals NotAllowed (0), and Moveing equals
        /// Move (1).
        /// </summary>
        AddNew = Add,
        NewFile = Add,
        Moveing = Move,
        // 040's other states of a drag.
        Start = 5,
        /// <summary>
        /// Start is set to 5 because counting after Moveing (1) would give 2, the value of Add.
        /// Over, Leave and CurrentFiles keep their explicit 6 to 8 for the same reason.
        /// </summary>
        Over = 6,
        Leave = 7,
        CurrentFiles = 8,
    }
    #endregion DragStatus

    #region DropZoneProjectType
    /// <summary>
    /// None is 0 and the five project types are 1 to 5. OneClick and MovieStudio are aliases for 1
    /// and 2.
    /// </summary>
    public enum DropZoneProjectType
    {
        None = 0,
        OneClickVideoStory,
        Editing,
        Authoring,
        Slideshow,
        CaptureToHD,
        OneClick = OneClickVideoStory,
        MovieStudio = Editing,
    }
    #endregion DropZoneProjectType

    #region FilterMode
    /// <summary>
    /// Unknown is the zero default, and the seven filters are 1 to 7 in declaration order.
    /// </summary>
    public enum FilterMode
    {
        Unknown = 0,
        All,
        LastImported,
        Used,
        Unused,
        MyFavorites,
        SampleMusic,
        MyMusic,
    }
    #endregion FilterMode

    #region FrameRate
    /// <summary>
    /// The values are positions, not rates. FR_25 is 4 and FR_29_97 is 5, so casting a member to a
    /// number doesn't give its frame rate.
    /// </summary>
    public enum FrameRate
    {
        Unknown = 0,
        Custom,
        FR_23_976,
        FR_24,
        FR_25,
        FR_29_97,
        FR_50,
        FR_59_94,
    }
    #endregion

    #region FrameStruct
    public enum FrameStruct
    {
        Unknown = 0,
        Progressive,
        Interlaced,
    }
    #endregion

    #region AudioChannel
    /// <summary>
    /// Every value is explicit, from 0 to 6, so reordering the members keeps their numbers. CH_5_1
    /// is 6.
    /// </summary>
    public enum AudioChannel
    {
        Unknown = 0,
        Mono = 1,
        Stereo = 2,
        CH_3 = 3,
        CH_4_0 = 4,
        CH_5_0 = 5,
        CH_5_1 = 6,
    }
    #endregion

    #region AspectRatio
    /// <summary>
    /// The numbers are explicit codes and don't follow declaration order: AR_221x100 is 3, Custom
    /// 4, AR_2_1 5, AR_9_16 6, and Source 7.
    /// </summary>
    public enum AspectRatio
    {
        Unknown = 0,
        AR_4_3 = 1,
        AR_16_9 = 2,
        AR_2_1 = 5,
        AR_221x100 = 3,
        AR_9_16 = 6,
        Custom = 4,
        /// <summary>
        /// AspectRatio_Unknown, Zero and NotSupported all equal Unknown (0), so an unsupported
        /// ratio can't be told apart from an unknown one by its value.
        /// </summary>
        AspectRatio_Unknown = Unknown,
        Zero = Unknown,
        NotSupported = Unknown,
        Ratio_4To3 = AR_4_3,
        Ratio_16To9 = AR_16_9,
        /// <summary>
        /// IsAspectRatio4X3 and its siblings are plain values, for example IsAspectRatio4X3 equals
        /// AR_4_3 (1). They are not true or false tests.
        /// </summary>
        IsAspectRatio4X3 = AR_4_3,
        IsAspectRatio16X9 = AR_16_9,
        IsAspectRatio9X16 = AR_9_16,
        // 040's names of the same ratios.
        ASPECT_4_3 = AR_4_3,
        /// <summary>
        /// _4_3 and the similar names begin with an underscore because a C# identifier can't begin
        /// with a digit.
        /// </summary>
        _4_3 = AR_4_3,
        FourThree = AR_4_3,
        ASPECT_16_9 = AR_16_9,
        _16_9 = AR_16_9,
        SixteenNine = AR_16_9,
        ASPECT_2_1 = AR_2_1,
        _2_1 = AR_2_1,
        TwoOne = AR_2_1,
        _2_21To1 = AR_221x100,
        _9_16 = AR_9_16,
        // The ratio of the source video itself (040).
        Source = 7,
        ASPECT_CURRENT = Source,
        /// <summary>
        /// AR16_9 comes after Source, but it is an alias of AR_16_9 (2), not a new value 8.
        /// </summary>
        AR16_9 = AR_16_9,
    }
    #endregion

    #region AssetFormat
    /// <summary>
    /// The formats are counted from 0 to 10. For example, NTSC_4X3 is 1, PAL_4X3 is 4 and
    /// NTSC_9X16_HD is 7.
    /// </summary>
    public enum AssetFormat
    {
        Unknown = 0,
        NTSC_4X3,
        NTSC_16X9_SD,
        NTSC_16X9_HD,
        PAL_4X3,
        PAL_16X9_SD,
        PAL_16X9_HD,
        /// <summary>
        /// format for vertical video
        /// </summary>
        NTSC_9X16_HD,
        /// <summary>
        /// format for vertical video
        /// </summary>
        PAL_9X16_HD,
        /// <summary>
        /// The two vertical formats come before this member, so NTSCWith16X9MenuParameters is 9 and
        /// PALWith16X9MenuParameters is 10.
        /// </summary>
        NTSCWith16X9MenuParameters,
        PALWith16X9MenuParameters,
        /// <summary>
        /// These are aliases. For example, NTSC equals NTSC_4X3 (1) and
        /// PALWith16X9IntendedForHDMenu equals PAL_16X9_HD (6).
        /// </summary>
        None = Unknown,
        NTSC = NTSC_4X3,
        PAL = PAL_4X3,
        NTSCWith16X9 = NTSC_16X9_SD,
        PALWith16X9 = PAL_16X9_SD,
        NTSCWith16X9IntendedForHDMenu = NTSC_16X9_HD,
        PALWith16X9IntendedForHDMenu = PAL_16X9_HD,
    }

    /// <summary>
    /// Each named factor is a single bit, so factors are combined with OR and tested with AND.
    /// IsNTSC | Is16X9 is 0x24. None is 0, so HasFlag(None) is true for any value.
    /// </summary>
    [Flags]
    public enum AssetFormatFactor
    {
        None = 0x0000,
        Init = 0x0001,
        IsSD = 0x0002,
        IsNTSC = 0x0004,
        Is4X3 = 0x0008,
        Is9X16 = 0x0010,
        Is16X9 = 0x0020,
        Resolution = 0x0040,
        HD = 0x0080,
        VideoMode = 0x0100,
        Pal = 0x0200,
        AR = 0x0400,
        /// <summary>
        /// SD, Ntsc, FourToThree and SixteenToNine reuse the bits of IsSD, IsNTSC, Is4X3 and
        /// Is16X9, so setting either name sets the same bit.
        /// </summary>
        SD = IsSD,
        Ntsc = IsNTSC,
        FourToThree = Is4X3,
        SixteenToNine = Is16X9,
    }
    #endregion

    #region FullScreenMode
    /// <summary>
    /// The members start at 1, so default(FullScreenMode), which is 0, matches neither member. A
    /// field that is never assigned holds that unnamed value.
    /// </summary>
    public enum FullScreenMode
    {
        FullScreenNormal = 1,
        FullScreenExtend = 2,
    }
    #endregion FullScreenMode

    #region RecodeStickDetection
    /// <summary>
    /// Scene is 0 and Beat is 3, counted in declaration order.
    /// </summary>
    public enum ExtDetectionType
    {
        Scene = 0,
        Music,
        Commercial,
        Beat,
    }
    #endregion RecodeStickDetection

    #region ExMediaDetection
    /// <summary>
    /// Init is 0 and Clear is 4. The enum only names the operations; nothing here enforces the
    /// order in which they are used.
    /// </summary>
    public enum ExMediaDetectionOperation
    {
        Init = 0,
        Start,
        Abort,
        Check,
        Clear,
    }
    #endregion ExMediaDetection

    #region ExEllemexDevice
    /// <summary>
    /// EnDeviceType_Burn equals Device_Recorder (3).
    /// </summary>
    public enum ExEllemexDeviceType
    {
        Import = 0,
        VR,
        Capture,
        Device_Recorder,
        Device_CD_DVD_Reader,
        EnDeviceType_Burn = Device_Recorder,
    }
    #endregion ExEllemexDevice

    #region ExtSampleFormat
    /// <summary>
    /// Each sample format is its own bit, and None is 0. The type doesn't forbid combinations:
    /// Progressive | InterlaceTopFirst gives 3.
    /// </summary>
    [Flags]
    public enum ExtSampleFormat
    {
        None                 = 0,
        Progressive          = 0x00000001,
        InterlaceTopFirst    = 0x00000002,
        InterlaceBottomFirst = 0x00000004,
    }
    #endregion ExtSampleFormat
}
