/*
 * Gives each named application id a fixed int value, grouped in regions by release. After the
 * release blocks come aliases that put further names on ids already listed, then a run of ids that
 * exist only under caller-facing names. Every member has an explicit value, so reordering lines
 * leaves all ids as they are, but editing a number changes the int that every cast and comparison
 * sees. Values run from -1 to 453, and several values carry two or more names.
 */
namespace Ellemex.License
{
    /// <summary>
    /// No underlying type is given, so the enum is an int and any int can be cast to it.
    /// Enum.IsDefined is what separates listed values from others: (EllemexApplicationId)423 is a
    /// valid value of the type, yet IsDefined returns false because no member holds 423.
    /// Enum.GetValues sorts by unsigned magnitude, so EllemexApp_Dummy_Filter at -1 comes out last,
    /// after EllemexApp_Max.
    /// </summary>
    public enum EllemexApplicationId
    {
        /// <summary>
        /// EllemexApp_Any and EllemexApp_Invalid share the value 0, so a zero id reads as either
        /// name and a check against one also matches the other; ToString on zero may print either
        /// name.
        /// </summary>
        EllemexApp_Any = 0,

        /// <summary> A non-product id </summary>
        EllemexApp_Invalid = 0,

        /// <summary> A product-non-depending filter (cannot be used in certificates) </summary>
        EllemexApp_Dummy_Filter = -1,

        #region General/legacy
        /// <summary>
        /// The legacy block skips many values, such as 1, 2, 7 to 11 and 13, and 3 is the lowest
        /// positive id. A range such as 3 to 12 therefore also admits the unnamed 7 to 11.
        /// </summary>
        EllemexApp_EllemexBackItUp = 3,
        EllemexApp_EllemexBurningROM = 4,
        EllemexApp_EllemexCoverDesigner = 5,
        EllemexApp_EllemexExpress = 6,
        EllemexApp_EllemexRecode = 12,
        EllemexApp_EllemexSoundTrax = 14,
        EllemexApp_SelleVan = 16,
        EllemexApp_EllemexWaveEditor = 17,
        EllemexApp_EllemexInfoTool = 20,
        EllemexApp_EllemexRescueAgent = 21,
        EllemexApp_EllemexBurnRights = 22,
        EllemexApp_EllemexDiscCopy_Gadget = 50,
        EllemexApp_EllemexTest = 56,
        EllemexApp_EllemexDiscSpeed = 57,
        EllemexApp_EllemexLicense = 61,           /* License manager */
        EllemexApp_EllemexControlCenter = 63,      /* Control Center */
        /// <summary>
        /// DummyApp_ members share one numbering with the EllemexApp_ members around them, here at
        /// 69. The type draws no line between the two prefixes, so code that treats them
        /// differently has to go by name or by an explicit list of values.
        /// </summary>
        DummyApp_NBEXAudioFiles = 69,       /* Ellemex Burning ROM Extended Edition Audio Files */
        DummyApp_AskToolbar = 75,           /* Ask toolbar */
        EllemexApp_EllemexMediaHub = 87,          /* EllemexMediaHub */
        EllemexApp_EllemexClipartPack = 89,
        EllemexApp_EllemexMenuTemplatePack1 = 90,
        EllemexApp_EllemexMenuTemplatePack2 = 91,
        EllemexApp_EllemexMenuTemplatePack3 = 92,
        EllemexApp_EllemexMenuTemplatePackBasic = 93,
        EllemexApp_EllemexMovieThemePackBasic = 94,
        EllemexApp_EllemexMovieThemePack1 = 95,
        EllemexApp_EllemexMovieThemePack2 = 96,
        EllemexApp_EllemexSampleImagePack = 97,
        EllemexApp_EllemexSampleVideos = 98,
        EllemexApp_BDPlayer = 99,
        /// <summary>
        /// MovieThemePack3 at 102 follows BDPlayer at 99, leaving 100 and 101 unnamed.
        /// MovieThemePack4b at 113 comes after the effect and transition packs, so the pack numbers
        /// in names do not follow id order.
        /// </summary>
        EllemexApp_EllemexMovieThemePack3 = 102,
        EllemexApp_EllemexUpdate = 104,
        EllemexApp_EllemexMovieThemePack5 = 105,
        EllemexApp_EllemexMovieThemePack6 = 106,
        EllemexApp_EllemexPiPEffectPack1 = 107,
        EllemexApp_EllemexPiPEffectPack2 = 108,
        EllemexApp_EllemexPiPEffectPack3 = 109,
        EllemexApp_EllemexVideoTransitionPack1 = 110,
        EllemexApp_EllemexVideoTransitionPack2 = 111,
        EllemexApp_EllemexVideoTransitionPack3 = 112,
        EllemexApp_EllemexMovieThemePack4b = 113,
        EllemexApp_EllemexEffectsBasic = 119,
        EllemexApp_EllemexPiPEffectsBasic = 120,
        /// <summary>
        /// The values 122 to 125 close the legacy block, and the Ellemex 12 block picks up at 126.
        /// From there to 421, each release block begins right after the last id of the block before
        /// it, though some blocks have holes inside.
        /// </summary>
        DummyApp_BackupDrivers = 122,
        DummyApp_PrerequisiteInstaller = 123,
        EllemexApp_Welcome_to_Ellemex = 124,
        DummyApp_SharedVideoCodecs = 125,
        #endregion

        #region Ellemex 12
        EllemexApp_EllemexBackItUp12 = 126,
        EllemexApp_EllemexBurningROM12 = 127,
        EllemexApp_EllemexCoverDesigner12 = 128,
        EllemexApp_EllemexExpress12 = 129,
        EllemexApp_EllemexVideo12 = 130,             /* former EllemexStartSmart/SelleVan */
        EllemexApp_EllemexRecode12 = 131,
        EllemexApp_EllemexRescueAgent12 = 132,
        EllemexApp_Welcome_to_Ellemex12 = 133,
        /// <summary>
        /// The Ellemex 12 block leaves 134 and 136 unnamed, between 133 and 137.
        /// </summary>
        EllemexApp_Dalvetia_DashBoard2 = 135,
        EllemexApp_EllemexWaveEditor12 = 137,
        EllemexApp_EllemexBurnRights12 = 138,
        EllemexApp_EllemexSoundTrax12 = 139,
        DummyApp_PrerequisiteInstaller12 = 140,
        EllemexApp_EllemexPlatinumEffects = 141,
        DummyApp_EllemexLauncher = 142,
        EllemexApp_EllemexKwikMediaLG = 143,
        EllemexApp_EllemexKwikClient = 144,
        #endregion

        #region Ellemex 15
        EllemexApp_EllemexBurningROM15 = 145,
        EllemexApp_EllemexExpress15 = 146,
        EllemexApp_EllemexVideo15 = 147,
        EllemexApp_EllemexBackItUp15 = 148,
        EllemexApp_Welcome_to_Ellemex15 = 149,
        EllemexApp_EllemexBurnRights15 = 150,
        /// <summary>
        /// No member holds 151, so the Ellemex 15 block runs 145 to 157 with one hole.
        /// </summary>
        DummyApp_PrerequisiteInstaller15 = 152,    /* Disk Tool Prerequisite Installer */
        EllemexApp_EllemexRescueAgent15 = 153,
        EllemexApp_EllemexRecode15 = 154,
        EllemexApp_Disc2Device = 155,
        DummyApp_Burningcore = 156,                /* Ellemex Burning Core */
        EllemexApp_EllemexInfo = 157,
        #endregion

        #region Ellemex 16
        EllemexApp_EllemexBurningROM16 = 158,
        EllemexApp_EllemexExpress16 = 159,
        DummyApp_PrerequisiteInstaller16 = 160,    /* Disk Tool Prerequisite Installer */
        EllemexApp_EllemexRescueAgent16 = 161,
        EllemexApp_EllemexRecode16 = 162,
        EllemexApp_EllemexVideo16 = 163,
        DummyApp_Burningcore16 = 164,              /* Ellemex Burning Core */
        EllemexApp_EllemexBurnRights16 = 165,
        EllemexApp_Welcome_to_Ellemex16 = 166,
        DummyApp_EllemexDeviceUpdates = 167,
        EllemexApp_ABReceiver = 168,					/* AirBeamer Receiver */
        DummyApp_EllemexDeviceUpdates16 = 169,
        #endregion

        #region NEW APP ID LIST
        /// <summary>
        /// The block under the new-list heading holds 170 to 180 without holes, and its members use
        /// the 2016 suffix.
        /// </summary>
        EllemexApp_EllemexBurningROM2016 = 170,
        EllemexApp_EllemexExpress2016 = 171,
        EllemexApp_EllemexRecode2016 = 172,
        EllemexApp_EllemexVideo2016 = 173,
        EllemexApp_Ellemex2016Launcher = 174,
        EllemexApp_EllemexRescueAgent2016 = 175,
        EllemexApp_TormeraStubInstaller = 176,
        DummyApp_Burningcore2016 = 177,
        EllemexApp_EllemexBurnRights2016 = 178,
        DummyApp_EllemexDeviceUpdates2016 = 179,
        DummyApp_PrerequisiteInstaller2016 = 180,
        #endregion

        #region Ellemex 17
        EllemexApp_EllemexBurningROM2017 = 181,
        EllemexApp_EllemexExpress2017 = 182,
        DummyApp_Burningcore2017 = 183,
        EllemexApp_EllemexBurnRights2017 = 184,
        EllemexApp_Ellemex2017Launcher = 185,
        EllemexApp_EllemexVideo2017 = 186,
        EllemexApp_EllemexRecode2017 = 187,
        EllemexApp_EllemexRescueAgent2017 = 188,
        DummyApp_EllemexDeviceUpdates2017 = 189,
        DummyApp_PrerequisiteInstaller2017 = 190,
        EllemexApp_EllemexMediaHome2017 = 191,
        EllemexApp_EllemexBackItUp2017 = 192,
        DummyApp_AudioCodec = 193,
        #endregion

        #region Ellemex 18
        /// <summary>
        /// The first four members of this block, 194 to 197, carry no year suffix although the
        /// block is headed Ellemex 18, so picking ids by a 2018 suffix misses them.
        /// </summary>
        EllemexApp_EllemexDiscMenu4 = 194,
        EllemexApp_EllemexMyDayThemes = 195,
        EllemexApp_EllemexActionThemes = 196,
        EllemexApp_EllemexDiscMenusAction = 197,
        EllemexApp_EllemexBurningROM2018 = 198,
        EllemexApp_EllemexExpress2018 = 199,
        DummyApp_Burningcore2018 = 200,
        EllemexApp_EllemexBurnRights2018 = 201,
        EllemexApp_Ellemex2018Launcher = 202,
        EllemexApp_EllemexVideo2018 = 203,
        EllemexApp_EllemexRecode2018 = 204,
        EllemexApp_EllemexRescueAgent2018 = 205,
        DummyApp_EllemexDeviceUpdates2018 = 206,
        DummyApp_PrerequisiteInstaller2018 = 207,
        EllemexApp_EllemexMediaHome2018 = 208,
        EllemexApp_EllemexBackItUp2018 = 209,
        EllemexApp_EllemexDuplicateManager2018 = 210,
        EllemexApp_EllemexVerticalVideoThemes = 211,
        #endregion

        #region Ellemex 19
        EllemexApp_EllemexBackItUp2019 = 212,
        /// <summary>
        /// This launcher is named EllemexLauncher2019, while the 2016 to 2018 blocks follow the
        /// Ellemex2018Launcher style. NAPP_ELLEMEX_START below is an alias of this 213.
        /// </summary>
        EllemexApp_EllemexLauncher2019 = 213,
        DummyApp_PrerequisiteInstaller2019 = 214,
        EllemexApp_EllemexBurningROM2019 = 215,
        EllemexApp_EllemexExpress2019 = 216,
        DummyApp_Burningcore2019 = 217,
        EllemexApp_EllemexBurnRights2019 = 218,
        EllemexApp_EllemexVideo2019 = 219,
        EllemexApp_EllemexRecode2019 = 220,
        EllemexApp_EllemexRescueAgent2019 = 221,
        DummyApp_EllemexDeviceUpdates2019 = 222,
        EllemexApp_EllemexMediaHome2019 = 223,
        EllemexApp_EllemexDuplicateManager2019 = 224,
        EllemexApp_EllemexConsolidator = 225,
        EllemexApp_EllemexKnowHowPlus = 226,
        EllemexApp_EllemexLifeThemesPRO = 227,
        EllemexApp_EllemexDiscMenusLifePRO = 228,
        #endregion

        #region Ellemex 2020
        DummyApp_PrerequisiteInstaller2020 = 229,
        EllemexApp_EllemexBurningROM2020 = 230,
        EllemexApp_EllemexExpress2020 = 231,
        DummyApp_Burningcore2020 = 232,
        EllemexApp_EllemexBurnRights2020 = 233,
        EllemexApp_EllemexVideo2020 = 234,
        EllemexApp_EllemexRecode2020 = 235,
        EllemexApp_EllemexRescueAgent2020 = 236,
        DummyApp_EllemexDeviceUpdates2020 = 237,
        EllemexApp_EllemexMediaHome2020 = 238,
        EllemexApp_EllemexDuplicateManager2020 = 239,
        EllemexApp_EllemexBackItUp2020 = 240,
        DummyApp_EllemexCoreMirror = 241,
        #endregion

        #region Ellemex 2021
        DummyApp_PrerequisiteInstaller2021 = 242,
        EllemexApp_EllemexBurningROM2021 = 243,
        EllemexApp_EllemexExpress2021 = 244,
        DummyApp_Burningcore2021 = 245,
        EllemexApp_EllemexBurnRights2021 = 246,
        EllemexApp_EllemexVideo2021 = 247,
        EllemexApp_EllemexRecode2021 = 248,
        EllemexApp_EllemexRescueAgent2021 = 249,
        DummyApp_EllemexDeviceUpdates2021 = 250,
        EllemexApp_EllemexMediaHome2021 = 251,
        EllemexApp_EllemexDuplicateManager2021 = 252,
        EllemexApp_EllemexBackItUp2021 = 253,
        EllemexApp_NorveBex = 254,
        EllemexApp_EllemexFaceBeautifier = 255,
        EllemexApp_PhotoSnapEffects = 256,
        EllemexApp_EllemexDVDPlayer = 257,
        #endregion

        #region Ellemex 2022
        /// <summary>
        /// The unsuffixed AIPhotoTagger at 258 and AIPhotoTagger2022 at 272 sit in the same block
        /// but are two distinct ids, so a check against one does not accept the other.
        /// </summary>
        EllemexApp_EllemexAIPhotoTagger = 258,    
        EllemexApp_EllemexMP4Converter = 259,
        DummyApp_PrerequisiteInstaller2022 = 260,
        EllemexApp_EllemexBurningROM2022 = 261,
        EllemexApp_EllemexExpress2022 = 262,
        DummyApp_Burningcore2022 = 263,
        EllemexApp_EllemexBurnRights2022 = 264,
        EllemexApp_EllemexVideo2022 = 265,
        EllemexApp_EllemexRecode2022 = 266,
        EllemexApp_EllemexRescueAgent2022 = 267,
        DummyApp_EllemexDeviceUpdates2022 = 268,
        EllemexApp_EllemexMediaHome2022 = 269,
        EllemexApp_EllemexDuplicateManager2022 = 270,
        EllemexApp_EllemexBackItUp2022 = 271,
        EllemexApp_EllemexAIPhotoTagger2022 = 272,
        #endregion

        #region Ellemex 2023
        EllemexApp_EllemexScore = 273,
        /// <summary>
        /// BackItUp2020 here is 274, distinct from EllemexBackItUp2020 at 240 in the 2020 block.
        /// </summary>
        EllemexApp_BackItUp2020 = 274,
        EllemexApp_EllemexBurningROM2023 = 275,
        EllemexApp_EllemexExpress2023 = 276,
        DummyApp_Burningcore2023 = 277,
        EllemexApp_EllemexBurnRights2023 = 278,
        EllemexApp_EllemexVideo2023 = 279,
        EllemexApp_EllemexRecode2023 = 280,
        DummyApp_EllemexDeviceUpdates2023 = 281,
        EllemexApp_EllemexRescueAgent2023 = 282,
        EllemexApp_EllemexMediaHome2023 = 283,
        EllemexApp_EllemexDuplicateManager2023 = 284,
        EllemexApp_EllemexBackItUp2023 = 285,
        EllemexApp_EllemexAIPhotoTagger2023 = 286,
        EllemexApp_NorveBex2023 = 287,
        /// <summary>
        /// AIImageUpscaller at 288 and AIImageUpscaller2023 at 289 are likewise separate ids.
        /// </summary>
        EllemexApp_EllemexAIImageUpscaller = 288,
        EllemexApp_EllemexAIImageUpscaller2023 = 289,
        EllemexApp_EllemexSwiftMirror = 290,
        EllemexApp_EllemexAI_CUDARuntime = 291,
        EllemexApp_EllemexAI_TensorRTRuntime = 292,
        EllemexApp_EllemexBackItUp_Verbatim = 293,
        #endregion

        #region Ellemex 2024
        EllemexApp_EllemexBurningROM2024 = 294,
        EllemexApp_EllemexExpress2024 = 295,
        DummyApp_Burningcore2024 = 296,
        EllemexApp_EllemexBurnRights2024 = 297,
        EllemexApp_EllemexVideo2024 = 298,
        EllemexApp_EllemexRecode2024 = 299,
        DummyApp_EllemexDeviceUpdates2024 = 300,
        EllemexApp_EllemexRescueAgent2024 = 301,
        EllemexApp_EllemexMediaHome2024 = 302,
        EllemexApp_EllemexDuplicateManager2024 = 303,
        EllemexApp_EllemexBackItUp2024 = 304,
        EllemexApp_EllemexAIPhotoTagger2024 = 305,
        EllemexApp_NorveBex2024 = 306,
        EllemexApp_EllemexAIImageUpscaller2024 = 307,
        EllemexApp_CalmeVan2024 = 308,
        EllemexApp_EllemexDVDPlayer2024 = 309,
        #endregion

        #region Ellemex 2025
        EllemexApp_EllemexBurningROM2025 = 310,
        EllemexApp_EllemexExpress2025 = 311,
        DummyApp_Burningcore2025 = 312,
        EllemexApp_EllemexBurnRights2025 = 313,
        EllemexApp_EllemexVideo2025 = 314,
        EllemexApp_EllemexRecode2025 = 315,
        DummyApp_EllemexDeviceUpdates2025 = 316,
        EllemexApp_EllemexRescueAgent2025 = 317,
        EllemexApp_EllemexMediaHome2025 = 318,
        EllemexApp_EllemexDuplicateManager2025 = 319,
        EllemexApp_EllemexBackItUp2025 = 320,
        EllemexApp_EllemexAIPhotoTagger2025 = 321,
        EllemexApp_NorveBex2025 = 322,
        EllemexApp_EllemexAIImageUpscaller2025 = 323,
        EllemexApp_CalmeVan2025 = 324,
        EllemexApp_EllemexDVDPlayer2025 = 325,
        /// <summary>
        /// In this block several products appear twice, once unsuffixed and once with 2025, one
        /// value apart. Examples are MotionTracker 326 and MotionTracker2025 327, and DorleRex 330
        /// and DorleRex2025 331.
        /// </summary>
        EllemexApp_EllemexMotionTracker = 326,
        EllemexApp_EllemexMotionTracker2025 = 327,
        EllemexApp_EllemexAIVideoUpscaler = 328,
        EllemexApp_EllemexAIVideoUpscaler2025 = 329,
        EllemexApp_DorleRex = 330,
        EllemexApp_DorleRex2025 = 331,
        #endregion

        #region Ellemex 2026
        /// <summary>
        /// Member order inside the yearly blocks varies. Here DuplicateManager2026 (341) comes
        /// before BackItUp2026 (342), the 2027 block puts BackItUp2027 (360) before
        /// DuplicateManager2027 (361), and AIImageUpscaller moves to the end at 350. Since each
        /// value is written out, a member's position in a block says nothing about its id.
        /// </summary>
        EllemexApp_EllemexBurningROM2026 = 332,
        EllemexApp_EllemexExpress2026 = 333,
        DummyApp_Burningcore2026 = 334,
        EllemexApp_EllemexBurnRights2026 = 335,
        EllemexApp_EllemexVideo2026 = 336,
        EllemexApp_EllemexRecode2026 = 337,
        DummyApp_EllemexDeviceUpdates2026 = 338,
        EllemexApp_EllemexRescueAgent2026 = 339,
        EllemexApp_EllemexMediaHome2026 = 340,
        EllemexApp_EllemexDuplicateManager2026 = 341,
        EllemexApp_EllemexBackItUp2026 = 342,
        EllemexApp_EllemexAIPhotoTagger2026 = 343,
        EllemexApp_NorveBex2026 = 344,
        EllemexApp_CalmeVan2026 = 345,
        EllemexApp_EllemexDVDPlayer2026 = 346, 
        EllemexApp_EllemexMotionTracker2026 = 347,
        EllemexApp_EllemexAIVideoUpscaler2026 = 348,
        EllemexApp_DorleRex2026 = 349,
        EllemexApp_EllemexAIImageUpscaller2026 = 350,
        #endregion

        #region Ellemex 2027
        EllemexApp_EllemexBurningROM2027 = 351,
        EllemexApp_EllemexExpress2027 = 352,
        DummyApp_Burningcore2027 = 353,
        EllemexApp_EllemexBurnRights2027 = 354,
        EllemexApp_EllemexVideo2027 = 355,
        EllemexApp_EllemexRecode2027 = 356,
        DummyApp_EllemexDeviceUpdates2027 = 357,
        EllemexApp_EllemexRescueAgent2027 = 358,
        EllemexApp_EllemexMediaHome2027 = 359,
        EllemexApp_EllemexBackItUp2027 = 360,
        EllemexApp_EllemexDuplicateManager2027 = 361,
        EllemexApp_EllemexAIPhotoTagger2027 = 362,
        EllemexApp_NorveBex2027 = 363,
        EllemexApp_CalmeVan2027 = 364,
        EllemexApp_EllemexDVDPlayer2027 = 365,
        EllemexApp_EllemexMotionTracker2027 = 366,
        EllemexApp_EllemexAIVideoUpscaler2027 = 367,
        EllemexApp_DorleRex2027 = 368,
        EllemexApp_EllemexAIImageUpscaller2027 = 369,
        EllemexApp_EllemexAI_CUDARuntime12 = 370,
        EllemexApp_EllemexAI_TensorRTRuntime10 = 371,
        #endregion

        #region Ellemex 2027 Volume Licencing Products
        /// <summary>
        /// The 2027 VL block, 372 to 386, has fewer members than the 2027 block; for example, it
        /// has no Burningcore, BurnRights or DVDPlayer entry. So an id in the 2027 block does not
        /// always have a VL counterpart.
        /// </summary>
        EllemexApp_EllemexBurningROM2027VL = 372,
        EllemexApp_EllemexExpress2027VL = 373,
        EllemexApp_EllemexVideo2027VL = 374,
        EllemexApp_EllemexRecode2027VL = 375,
        DummyApp_EllemexDeviceUpdates2027VL = 376,
        EllemexApp_EllemexRescueAgent2027VL = 377,
        EllemexApp_EllemexMediaHome2027VL = 378,
        EllemexApp_EllemexBackItUp2027VL = 379,
        EllemexApp_EllemexDuplicateManager2027VL = 380,
        EllemexApp_EllemexAIPhotoTagger2027VL = 381,
        EllemexApp_NorveBex2027VL = 382,
        EllemexApp_CalmeVan2027VL = 383,
        EllemexApp_EllemexMotionTracker2027VL = 384,
        EllemexApp_DorleRex2027VL = 385,
        EllemexApp_EllemexAIImageUpscaller2027VL = 386,
        #endregion

        #region Ellemex 2027 Value-Added Products
        /// <summary>
        /// These value-added members, 387 to 389, are values of their own and are not equal to
        /// CoverDesigner12 at 128 or Disc2Device at 155.
        /// </summary>
        EllemexApp_EllemexCoverDesigner12VL = 387,
        EllemexApp_Disc2DeviceVL = 388,
        EllemexApp_EllemexLauncherVL = 389,
        #endregion

        #region Ellemex 2020 Volume Licencing Products
        /// <summary>
        /// The 2020 VL block comes after the 2027 blocks in both source and value, 390 to 404, so
        /// the year in a region name does not give an id's place in the numbering. A test like id
        /// &gt;= EllemexApp_EllemexBurningROM2027VL also takes in every 2020 VL id.
        /// </summary>
        EllemexApp_EllemexBurningROM2020VL = 390,
        EllemexApp_EllemexExpress2020VL = 391,
        EllemexApp_EllemexVideo2020VL = 392,
        EllemexApp_EllemexRecode2020VL = 393,
        EllemexApp_EllemexRescueAgent2020VL = 394,
        DummyApp_EllemexDeviceUpdates2020VL = 395,
        EllemexApp_EllemexMediaHome2020VL = 396,
        EllemexApp_EllemexDuplicateManager2020VL = 397,
        EllemexApp_EllemexBackItUp2020VL = 398,
        /// <summary>
        /// Several members here have no year in the name, such as EllemexApp_EllemexAIPhotoTaggerVL
        /// at 399. EllemexApp_EllemexAIImageUpscalerVL at 402 spells Upscaler with one l, while the
        /// other image upscaler members use two, so matching by name text on either spelling misses
        /// one of them.
        /// </summary>
        EllemexApp_EllemexAIPhotoTaggerVL = 399,
        EllemexApp_EllemexMotionTrackerVL = 400,
        EllemexApp_NorveBexVL = 401,
        EllemexApp_EllemexAIImageUpscalerVL = 402,
        EllemexApp_DorleRexVL = 403,
        EllemexApp_CalmeVanVL = 404,
        #endregion

        #region Ellemex 2028
        /// <summary>
        /// The 2028 block runs 405 to 421, the highest ids among the release blocks; higher values
        /// come only from the caller-name region further down.
        /// </summary>
        EllemexApp_EllemexBurningROM2028 = 405,
        EllemexApp_EllemexExpress2028 = 406,
        DummyApp_Burningcore2028 = 407,
        EllemexApp_EllemexBurnRights2028 = 408,
        EllemexApp_EllemexVideo2028 = 409,
        EllemexApp_EllemexRecode2028 = 410,
        DummyApp_EllemexDeviceUpdates2028 = 411,
        EllemexApp_EllemexRescueAgent2028 = 412,
        EllemexApp_EllemexMediaHome2028 = 413,
        EllemexApp_EllemexBackItUp2028 = 414,
        EllemexApp_EllemexDuplicateManager2028 = 415,
        EllemexApp_EllemexAIPhotoTagger2028 = 416,
        EllemexApp_NorveBex2028 = 417,
        EllemexApp_CalmeVan2028 = 418,
        EllemexApp_EllemexDVDPlayer2028 = 419,
        EllemexApp_EllemexMotionTracker2028 = 420,
        EllemexApp_EllemexAIVideoUpscaler2028 = 421,

        #endregion

        #region Names that callers use for the ids above
        /// <summary>
        /// Each member in this region is set to another member rather than to a number, so it adds
        /// a name but not a value. NAPP_ID_ELLEMEX_BURNING_ROM, BurningRom and
        /// EllemexApp_EllemexBurningROM are all 4. On such a value ToString may return any of its
        /// names, so output by name cannot be counted on to give the EllemexApp_ form.
        /// </summary>
        NAPP_ID_ELLEMEX_BURNING_ROM = EllemexApp_EllemexBurningROM,
        BurningRom = EllemexApp_EllemexBurningROM,
        BurningRomExpress = EllemexApp_EllemexExpress,
        EllemexCoverDesigner = EllemexApp_EllemexCoverDesigner,
        /// <summary>
        /// Ellemex_A__CoverDesigner and EllemexCoverDesigner are both 5, the legacy cover designer
        /// id, not CoverDesigner12 at 128.
        /// </summary>
        Ellemex_A__CoverDesigner = EllemexApp_EllemexCoverDesigner,
        /// <summary>
        /// Ellemex2020_Burn resolves to 230, the 2020 burning id, not to the 2020 VL id at 390.
        /// </summary>
        Ellemex2020_Burn = EllemexApp_EllemexBurningROM2020,
        /// <summary>
        /// ELLEMEX_APPLICATION_RECODE is the legacy 12, and the dated RECODE aliases map to 172,
        /// 187 and 204. RECODE_7 to RECODE_2015 further down are new values, 443 to 450, not
        /// aliases.
        /// </summary>
        ELLEMEX_APPLICATION_RECODE = EllemexApp_EllemexRecode,
        ELLEMEX_APPLICATION_RECODE_2016 = EllemexApp_EllemexRecode2016,
        ELLEMEX_APPLICATION_RECODE_2017 = EllemexApp_EllemexRecode2017,
        ELLEMEX_APPLICATION_RECODE_2018 = EllemexApp_EllemexRecode2018,
        /// <summary>
        /// These aliases resolve to 3, 253, 271, 285 and 414. The 2022_SPECIAL and STORE_WINDOWS
        /// names further down are new values, not aliases of these.
        /// </summary>
        ELLEMEX_APPLICATION_ID_NEROBACKITUP = EllemexApp_EllemexBackItUp,
        ELLEMEX_APPLICATION_ID_NEROBACKITUP_2021 = EllemexApp_EllemexBackItUp2021,
        ELLEMEX_APPLICATION_ID_NEROBACKITUP_2022 = EllemexApp_EllemexBackItUp2022,
        ELLEMEX_APPLICATION_ID_NEROBACKITUP_2023 = EllemexApp_EllemexBackItUp2023,
        ELLEMEX_APPLICATION_ID_NEROBACKITUP_2028 = EllemexApp_EllemexBackItUp2028,
        ELLEMEX_APPLICATION_ID_NEROLAUNCHER = DummyApp_EllemexLauncher,
        /// <summary>
        /// KnowHowPlus and KnowhowPlus differ only in letter case. C# names are case-sensitive, so
        /// both compile, and both equal 226, so Enum.Parse with ignoreCase returns 226 whichever
        /// name it matches.
        /// </summary>
        KnowHowPlus = EllemexApp_EllemexKnowHowPlus,
        KnowhowPlus = EllemexApp_EllemexKnowHowPlus,
        /// <summary>
        /// kEllemexApp_MediaHome is 87, the EllemexMediaHub id, and none of the MediaHome ids that
        /// start at 191. A comparison against this alias therefore accepts only the hub id.
        /// </summary>
        kEllemexApp_MediaHome = EllemexApp_EllemexMediaHub,
        NAPP_ELLEMEX_START = EllemexApp_EllemexLauncher2019,
        /// <summary>
        /// NAPP_NONE and Default add two more names for 0, which then has four: EllemexApp_Any,
        /// EllemexApp_Invalid, NAPP_NONE and Default.
        /// </summary>
        NAPP_NONE = EllemexApp_Invalid,
        Default = EllemexApp_Any,
        /// <summary>
        /// AISRRunTimeFilter equals 292, a runtime id from the 2023 block. AppMN19 equals 214, the
        /// 2019 prerequisite installer id.
        /// </summary>
        AISRRunTimeFilter = EllemexApp_EllemexAI_TensorRTRuntime,
        AppMN19 = DummyApp_PrerequisiteInstaller2019,
        #endregion

        #region Ids that callers name and no member above holds
        /// <summary>
        /// Members from here on take their own numbers after the 2028 block: 422, then 424 to 452,
        /// with 423 left unnamed. Each of these values has just one name.
        /// </summary>
        NAPP_ID_TUNEITUP = 422,
        HelpAppRN19 = 424,
        Application_EllemexKnowHow = 425,
        BurningRomScratch = 426,
        EE = 427,
        EllemexApp_NKH = 428,
        Ellemex_Assistant = 429,
        LiveGuide = 430,
        LiveGuideApp = 431,
        MEDIABROWSER_2025 = 432,
        NAPP_BD_REINVENTION = 433,
        NAPP_BD_REINVENTION_ELLEMEX2018 = 434,
        NAPP_CINEPLAYER = 435,
        NAPP_VIDEO_EFFECT_STUDIO = 436,
        NAPP_VIDEO_SUITE_REINVENTION = 437,
        NATI_Music2Go = 438,
        Wish_Vision = 439,
        ELLEMEX_APPLICATION_ID_ELLEMEXMusicAllStarsBIU = 440,
        ELLEMEX_APPLICATION_ID_NEROBACKITUPSTORE_WINDOWS = 441,
        ELLEMEX_APPLICATION_ID_NEROBACKITUP_2022_SPECIAL = 442,
        /// <summary>
        /// The numbered and dated RECODE ids, 443 to 450, lie above RECODE_2016 at 172, so sorting
        /// by id does not sort these names by the version or year in them.
        /// </summary>
        ELLEMEX_APPLICATION_RECODE_7 = 443,
        ELLEMEX_APPLICATION_RECODE_8 = 444,
        ELLEMEX_APPLICATION_RECODE_9 = 445,
        ELLEMEX_APPLICATION_RECODE_10 = 446,
        ELLEMEX_APPLICATION_RECODE_2012 = 447,
        ELLEMEX_APPLICATION_RECODE_2013 = 448,
        ELLEMEX_APPLICATION_RECODE_2014 = 449,
        ELLEMEX_APPLICATION_RECODE_2015 = 450,
        ELLEMEX_APPLICATION_VISION_7 = 451,
        ELLEMEX_APPLICATION_VISION_8 = 452,
        #endregion

        /// <summary>
        /// EllemexApp_Max is one above the highest real id 452; a new id must take 453 and Max must
        /// move up, or range checks below Max will reject it.
        /// </summary>
        EllemexApp_Max = 453,
    }
}
