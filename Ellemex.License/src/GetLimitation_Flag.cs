/*
 * Bit options for limitation reads, passed to the engine session as an unsigned integer. Many
 * members are aliases with the same value, so ToString or a switch cannot tell them apart. Every
 * alias of Default is 0, so a test with & never finds one of them set. GLF_DONT_COUNT is the only
 * bit that ApplicationLicense checks itself, to keep a read out of usedLimitations.
 */
using System;

namespace Ellemex.License
{
    /// <summary>
    /// Options of a limitation read. Names that callers use for the same option are aliases of it.
    /// </summary>
    [Flags]
    public enum GetLimitation_Flag
    {
        Default = 0,
        /// <summary>
        /// This name and the following ones through GL_Ok are all 0, so combining them with other
        /// flags adds nothing.
        /// </summary>
        GLF_READ = Default,
        Check = Default,
        GetLimitation_Flag_Check = Default,
        Is = Default,
        Boolean = Default,
        HasFullFeature = Default,
        GetFullFeature = Default,
        GL_Ok = Default,
        GLF_CONSUME = 0x1,
        Consume = GLF_CONSUME,
        /// <summary>
        /// Checked by ApplicationLicense.GetLimitation; TestOnly and Evaluate set the same bit.
        /// </summary>
        GLF_DONT_COUNT = 0x2,
        TestOnly = GLF_DONT_COUNT,
        Evaluate = GLF_DONT_COUNT,
        GLF_SKIPSHOW_CHECK = 0x4,
        GETLIMIT_FLAG_SILENT = GLF_SKIPSHOW_CHECK,
        Silent = GLF_SKIPSHOW_CHECK,
        GLF_NCLC_FORCE = 0x8,
        GLF_IGNORE_ACTIVATION = 0x10,
        GLF_LOAD_ADVERTISING = 0x20,
        GLF_NO_TRIAL = 0x40,
        DontShowTrialLimit = GLF_NO_TRIAL,
        GLF_TRIAL_MODE = 0x80,
        GLF_DEV_MODE = 0x100,
        LF_IGNOREEVAL = 0x200,
        LIFFLAGS_READONLY_USED_COUNT = 0x400,
        GetLimitation_Flag_GetCount = LIFFLAGS_READONLY_USED_COUNT,
        GETLIMITATION_FLAG_AUTO_ACTIVATION = 0x800,
        GETLIMITATION_FLAG_AUTO_ACTIVATION_NO_PREMIUM_AD = 0x1000,
        NoAdvertising = 0x2000,
        kNoAdvertising = NoAdvertising,
        AFS_MODE = 0x4000,
        Scheduled = 0x8000,
        eInteractive = 0x10000,
        UseCache = 0x20000,
        UseCache_False_Then_Silent_True = 0x40000,
        Use_Online_Product_Server = 0x80000,
        LogLicensingMessage = 0x100000,
        GlobalValue = 0x200000,
        EllemexLic_Gll_Flag_Update = 0x400000,
        GetLimitation_VerifyNfx = 0x800000,
        GetLimitation_Flag_License_NotPersonalMode = 0x1000000,
        GL_Limited = 0x2000000,
    }
}
