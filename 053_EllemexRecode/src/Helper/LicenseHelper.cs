/*
 * Wraps the licence object App.Current.License for the rest of the program: checking and consuming
 * feature limitations, querying updates and product data, and starting the install or purchase
 * flow. Methods that query the licence read App.Current.License on each call and fall back to a
 * default such as false, 0, an empty string, NAPP_NONE or Hidden when it is null. Limitation
 * checks go through CheckLimitationState, which keeps each computed state in a static cache that
 * CheckLimitation shares. Calls that may need to show advertising open an
 * AdvertisingSessionWrapper around the licence call and close it by disposal.
 */
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ellemex.License;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Recode.Helper
{
  public static class LicenseHelper
  {
    /// <summary>
    /// The URl (with optional "[generation]" string) to buy the video suite online
    /// </summary>
    public static string OnlinePurchaseLink
    {
      // Settable at run time; BuyVSR replaces the [generation] token with VSRGeneration and skips
      // the launch when this is null or empty.
      get;
      set;
    } = "http://www.vendor.example/redir.php?id=16169&ADDITIONAL_x_source=software...vups.nre[generation]...";

    public static EllemexApplicationId VSRApplicationId = EllemexApplicationId.NAPP_VIDEO_SUITE_REINVENTION;
/// <summary>
    /// The VideoSuite generation that is used in the url to purchase online
    /// </summary>
    public static string VSRGeneration = "365";

    /// <summary>
    /// Argument template for the start application; InstallVSR replaces the [APP_ID] placeholder
    /// with the numeric application id before passing it on.
    /// </summary>
    private static string EllemexStartInstallArguments = "\"--ns-arguments={\\\"type\\\":\\\"open\\\",\\\"page\\\":\\\"update\\\",\\\"appid\\\":\\\"[APP_ID]\\\",\\\"installOnly\\\":\\\"true\\\"}\"";

    /// <summary>
    /// Maps each limitation id to the first state CheckLimitationState computed for it; this class
    /// only adds entries and never replaces or removes them.
    /// </summary>
    private static Dictionary<LicenseLimitationId, RecodeLimitationState> _licenseLimitationStateCache = new Dictionary<LicenseLimitationId, RecodeLimitationState>();

    /// <summary>
    /// Ids that DumpLimitations walks, in this order; the limitation checks do not use this list
    /// and accept any id.
    /// </summary>
    private static LicenseLimitationId[] LimitationsToCheck = 
    {
      LicenseLimitationId.LBL_CONTENT_SPECIAL_MCU_PACKAGE,
      LicenseLimitationId.LBL_CONTENT_ADD_AND_BURN,
      LicenseLimitationId.LBL_CONTENT_RECODE_VIDEO_ENHANCE_TOOL,
      LicenseLimitationId.LBL_CONTENT_RECODE_FACE_DETECTION,
      LicenseLimitationId.LBL_RECODE_AUDIO_NORMALIZATION,
      LicenseLimitationId.LBL_CONTENT_RECODE_IMPORT_CHAPTERS,
      LicenseLimitationId.LBL_CONTENT_RECODE_MCE,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_VIDEO,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_DATA,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_HD_VIDEO,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_POD,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_MVC,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_HTML5,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_MTS,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_FOLDER,
      LicenseLimitationId.LBL_CONTENT_RECODE_TO_VR,
      LicenseLimitationId.LBL_CONTENT_RECODE_HARDWARE_DECODING,
      LicenseLimitationId.LBL_CONTENT_RECODE_FIT_TO_SIZE,
      LicenseLimitationId.LBL_CONTENT_RECODE_INSERT_PRIMARY_SUB,
      LicenseLimitationId.LBL_CONTENT_RECODE_DVD_COMPATIBLE,
      LicenseLimitationId.LBL_CONTENT_AUDIO_TO_DATA,
      (LicenseLimitationId)152,
      (LicenseLimitationId)154,
      (LicenseLimitationId)155,
      (LicenseLimitationId)159,
      (LicenseLimitationId)161,
      (LicenseLimitationId)164,
      (LicenseLimitationId)177,
      (LicenseLimitationId)178,
      (LicenseLimitationId)189,
      (LicenseLimitationId)191,
      (LicenseLimitationId)192,
      (LicenseLimitationId)193,
      (LicenseLimitationId)362,
      (LicenseLimitationId)363,
      (LicenseLimitationId)364,
      (LicenseLimitationId)365,
      (LicenseLimitationId)366,
      (LicenseLimitationId)367,
      (LicenseLimitationId)368,
      (LicenseLimitationId)375,
      (LicenseLimitationId)385,
      (LicenseLimitationId)460,
      (LicenseLimitationId)461,
      (LicenseLimitationId)462,
      (LicenseLimitationId)464,
      (LicenseLimitationId)465,
      (LicenseLimitationId)466,
      (LicenseLimitationId)467,
      (LicenseLimitationId)468,
      (LicenseLimitationId)469,
      (LicenseLimitationId)470,
      (LicenseLimitationId)471,
      (LicenseLimitationId)472,
      (LicenseLimitationId)473,
      (LicenseLimitationId)474,
      (LicenseLimitationId)475,
      (LicenseLimitationId)476,
      (LicenseLimitationId)477,
      (LicenseLimitationId)478,
      (LicenseLimitationId)479,
      (LicenseLimitationId)480,
      (LicenseLimitationId)481,
      (LicenseLimitationId)570,
      (LicenseLimitationId)484,
      (LicenseLimitationId)485,
      (LicenseLimitationId)511,
      (LicenseLimitationId)512,
      (LicenseLimitationId)523,
      (LicenseLimitationId)525,
      (LicenseLimitationId)526,
      (LicenseLimitationId)535,
      (LicenseLimitationId)542,
      (LicenseLimitationId)556,
      (LicenseLimitationId)566,
      LicenseLimitationId.LBL_CONTENT_RECODE_VIDEO_ENHANCE_TOOL,
      (LicenseLimitationId)570,
      LicenseLimitationId.LBL_CONTENT_RECODE_FACE_DETECTION,
      LicenseLimitationId.LBL_CONTENT_RECODE_HARDWARE_DECODING,
      (LicenseLimitationId)587,
      (LicenseLimitationId)593,
      (LicenseLimitationId)594
    };

    /// <summary>
    /// Checks whether the application license grants the given variant.
    /// </summary>
    /// <param name="variant">The application variant to check.</param>
    internal static bool CheckLicenseVariant(EllemexApplicationVariant variant)
    {
      IApplicationLicense license = App.Current.License;

      if (license != null)
      {
        // Asks about the variant under this application's own id, App.EllemexAppId; without a
        // licence no variant counts as granted.
        return license.GetApplicationState(App.EllemexAppId, variant);
      }
      return false;
    }

    /// <summary>
    /// Returns first ApplicationID (like Cine, VES, PRO2, NB) found in license
    /// </summary>
    /// <returns> ApplicationID</returns>
    internal static EllemexApplicationId GetStartableVSRAppID()
    {
      IApplicationLicense license = App.Current.License;
      if (license == null)
      {
        return EllemexApplicationId.NAPP_NONE;
      }
      // Priority order: the first entry the licence reports as startable is returned, so an id
      // placed earlier wins over later ones.
      List<EllemexApplicationId> appIdsToCheck = new List<EllemexApplicationId>
      {
        EllemexApplicationId.NAPP_CINEPLAYER,
        EllemexApplicationId.NAPP_VIDEO_EFFECT_STUDIO,
        EllemexApplicationId.NAPP_BD_REINVENTION_ELLEMEX2018,
        EllemexApplicationId.NAPP_BD_REINVENTION
      };
      foreach (EllemexApplicationId appID in appIdsToCheck)
      {
        if (license.IsApplicationStartable(appID))
        {
          return appID;
        }
      }
      // Also reached when none of the listed applications is startable, so callers cannot tell
      // that case from a missing licence.
      return EllemexApplicationId.NAPP_NONE;
    }

    /// <summary>
    /// Shared core of ConsumeLicenseLimitation and AdvertiseButDontConsume: reads the limitation
    /// with the given flag inside an advertising session and, when the licence returns 0 or less,
    /// lets the session show its messages before answering false. Only a TimeoutException is
    /// caught; other exceptions reach the caller.
    /// </summary>
    private static bool HandleLicenseLimitation(LicenseLimitationId id, GetLimitation_Flag flag)
    {
      try
      {
        // The session is disposed on each exit from the block, including the early return without
        // a licence.
        using (AdvertisingSessionWrapper adSession = new AdvertisingSessionWrapper(EllemexAdverSessionMode.NASM_RecodePlus))
        {
          IApplicationLicense license = App.Current.License;
          if (license == null)
          {
            return false;
          }
          //consume flag: we always get 0 or 1, the flag "increaseCount" is ignored
          if (license.GetLimitation(id, flag) > 0)
          {
            return true;
          }
          // The result of DisplayMessages is ignored here, unlike in ActivateLicenseLimitation, so
          // showing advertising cannot turn the answer into true.
          adSession.DisplayMessages(null);
          return false;
        }
      }
      catch (TimeoutException ex)
      {
        // A timeout anywhere in the block counts as not licensed.
        Logger.Error("Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
        return false;
      }
    }

    internal static bool ConsumeLicenseLimitation(LicenseLimitationId id)
    {
      // True only when the licence returns a positive value for GLF_CONSUME.
      return HandleLicenseLimitation(id, GetLimitation_Flag.GLF_CONSUME);
    }

    internal static bool AdvertiseButDontConsume(LicenseLimitationId id)
    {
      // Same path with GLF_LOAD_ADVERTISING, so a refusal still shows the session's messages.
      return HandleLicenseLimitation(id, GetLimitation_Flag.GLF_LOAD_ADVERTISING);
    }

    /// <summary>
    /// Like ConsumeLicenseLimitation, but lets the advertising unlock the feature: after a refused
    /// consume it shows the session's messages and, only if DisplayMessages reports
    /// DMR_ADVERTISING, tries the consume once more. Any other result, or a second refusal, returns
    /// false.
    /// </summary>
    internal static bool ActivateLicenseLimitation(LicenseLimitationId id)
    {
      try
      {
        using (AdvertisingSessionWrapper adSession = new AdvertisingSessionWrapper(EllemexAdverSessionMode.NASM_RecodePlus))
        {
          IApplicationLicense license = App.Current.License;
          if (license == null)
          {
            return false;
          }
          if (license.GetLimitation(id, GetLimitation_Flag.GLF_CONSUME) > 0)
          {
            return true;
          }
          DisplayMessagesResult advertisingResult = adSession.DisplayMessages(null);
          //consume flag: we always get 0 or 1, the flag "increaseCount" is ignored
          if (advertisingResult == DisplayMessagesResult.DMR_ADVERTISING && license.GetLimitation(id, GetLimitation_Flag.GLF_CONSUME) > 0)
          {
            return true;
          }
          return false;
        }
      }
      catch (TimeoutException ex)
      {
        Logger.Error("Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// True only for Enabled; Disabled and Hidden both give false, and the caching rules of
    /// CheckLimitationState apply.
    /// </summary>
    internal static bool CheckLimitation(LicenseLimitationId limitationID, bool useCache = true)
    {
      var limitationState = CheckLimitationState(limitationID, useCache);

      return limitationState == RecodeLimitationState.Enabled;
    }

    /// <summary>
    /// Dumps the License Limitations to a string
    /// </summary>
    internal static void DumpLimitations(Action<string> func)
    {
      IApplicationLicense license = App.Current.License;
      // Writes nothing when there is no licence or no callback.
      if (license != null && func != null)
      {
        foreach (LicenseLimitationId id in LimitationsToCheck)
        {
          int limitation = license.GetLimitation(id);
          // Ids whose value is exactly 1 are skipped, so only ids with any other value, 0
          // included, are reported.
          if (limitation != 1)
          {
            // Each line holds the id name without its first underscore segment, padded to 40
            // characters without cutting longer names, then the raw value, a tab and the state
            // name stripped the same way; LBL_CONTENT_ADD_AND_BURN prints as CONTENT_ADD_AND_BURN.
            func($"{Strip(id).PadRight(40)} {limitation}\t{Strip(license.GetLimitationState(id))}");
          }
        }
      }
    }

    public static bool GetUpdateState(out string sVersion, out string sReleaseNote, ref bool bForceUpdate)
    {
      IApplicationLicense license = App.Current.License;
      // The outputs are reset before the licence check, bForceUpdate too although it is ref, so
      // callers get empty strings and false when there is no licence.
      sVersion = String.Empty;
      sReleaseNote = String.Empty;
      bForceUpdate = false;
      if (license != null)
      {
        return license.GetUpdateState(out sVersion, out sReleaseNote, ref bForceUpdate);
      }
      return false;
    }

    /// <summary>
    /// Call GetUpdateStateSync
    /// </summary>
    public static bool GetUpdateStateSync(int appId, out string sVersion, out string sReleaseNote, ref bool bForceUpdate)
    {
      IApplicationLicense license = App.Current.License;
      sVersion = string.Empty;
      sReleaseNote = string.Empty;
      bForceUpdate = false;
      if (license != null)
      {
        // Version and release note go by ref here, so the empty strings set above are what the
        // licence receives.
        return license.GetUpdateStateSync(appId, ref sVersion, ref sReleaseNote, ref bForceUpdate);
      }
      return false;
    }

    /// <summary>
    /// Drops everything up to and including the first underscore: LBL_CONTENT_RECODE_MCE becomes
    /// CONTENT_RECODE_MCE. Without an underscore IndexOf gives -1, so Substring(0) returns the
    /// whole string; a null item throws.
    /// </summary>
    public static string Strip(object item)
    {
      string str = item.ToString();
      return str.Substring(str.IndexOf('_') + 1);
    }

    public static int GetLimitation(LicenseLimitationId id, int flag)
    {
      IApplicationLicense license = App.Current.License;
      if (license != null)
      {
        // The int is cast straight to the flag enum, so callers can pass combined flag bits as a
        // plain number.
        GetLimitation_Flag retFlag = (GetLimitation_Flag)flag;
        return license.GetLimitation(id, retFlag);
      }
      return 0;
    }

    /// <summary>
    /// Reads the limitation on the given licence instance, so that an advertising session open on
    /// it collects the limitation. The licence engine gives the program one licence object; the
    /// transcoding session's instance is that object.
    /// </summary>
    public static int GetLimitation(LicenseLimitationId id, LicenseInstanceType instance)
    {
      // Forwards to the int overload with GLF_READ, so the value comes from App.Current.License
      // and is 0 when there is none.
      return GetLimitation(id, (int)GetLimitation_Flag.GLF_READ);
    }

    public static string GetProductName()
    {
      IApplicationLicense license = App.Current.License;
      if (license != null)
      {
        return license.GetProductName();
      }

      return String.Empty;
    }

    public static EllemexProductId GetProductId()
    {
      IApplicationLicense license = App.Current.License;
      if (license != null)
      {
        return license.GetProductId();
      }

      return EllemexProductId.NPRODUCT_CUSTOM;
    }

    public static void InstallVSR(EllemexApplicationId appid)
    {
      string ellemexStartPath = Utils.GetEllemexApplicationPath(EllemexApplicationId.NAPP_ELLEMEX_START);

      // Nothing is launched or reported when the start application's path is empty or the file
      // does not exist.
      if (!String.IsNullOrEmpty(ellemexStartPath) && File.Exists(ellemexStartPath))
      {
        string arguments = EllemexStartInstallArguments;
        // The enum's numeric value fills the placeholder; an id whose value is 7 puts 7 where
        // [APP_ID] stood.
        arguments = arguments.Replace("[APP_ID]", ((int)appid).ToString());

        // Process.Start returns without waiting for the launched application.
        Process.Start(ellemexStartPath, arguments);
      }
    }

    /// <summary>
    /// Launches a webbrowser with an url to purchase the video suite revision
    /// </summary>
    public static void BuyVSR()
    {
      if (!String.IsNullOrEmpty(OnlinePurchaseLink))
      {
        // The token is substituted on each call, so a changed VSRGeneration affects later
        // launches; a link without the token opens unchanged.
        Process.Start(OnlinePurchaseLink.Replace("[generation]", VSRGeneration));
      }
    }

    /// <summary>
    /// Queries the subscription state inside an advertising session that stays open only for this
    /// call; remainingdays is passed through by ref and left untouched when there is no licence.
    /// </summary>
    public static EnumEllemex365State GetEllemex365State(IntPtr hwndParent, ref int remainingdays)
    {
      IApplicationLicense license = App.Current.License;
      if (license != null)
      {
        using (new AdvertisingSessionWrapper(EllemexAdverSessionMode.NASM_RecodePlus))
        {
          return license.GetEllemex365State(hwndParent, ref remainingdays);
        }
      }
      return EnumEllemex365State.N365StateNone;
    }

    /// <summary>
    /// Resolves a limitation to Enabled, Disabled or Hidden. With useCache set and an entry
    /// present, the stored state is returned without reading the licence; otherwise the licence is
    /// read with GLF_READ, GLF_DEV_MODE and GLF_TRIAL_MODE combined. Only the first computed state
    /// for an id is stored, so a call with useCache false returns the fresh state and leaves an
    /// older cached one in place.
    /// </summary>
    internal static RecodeLimitationState CheckLimitationState(LicenseLimitationId limitationID, bool useCache = true)
    {
      RecodeLimitationState result = RecodeLimitationState.Enabled;
      if (useCache && _licenseLimitationStateCache.ContainsKey(limitationID))
      {
        result = _licenseLimitationStateCache[limitationID];
      }
      else
      {
        IApplicationLicense license = App.Current.License;

        if (license == null)
        {
          Logger.Error("No License object found!");
          // Returns before the caching step, so a missing licence is never cached and a later call
          // recomputes.
          return RecodeLimitationState.Hidden;
        }

        int proVersion = license.GetLimitation(limitationID, GetLimitation_Flag.GLF_READ | GetLimitation_Flag.GLF_DEV_MODE | GetLimitation_Flag.GLF_TRIAL_MODE);

        // LBL_NONE is Enabled whatever the licence returns; any positive value also enables, so 1
        // gives Enabled while 0 falls through to the visibility check.
        if (limitationID == LicenseLimitationId.LBL_NONE || proVersion > 0)
        {
          result = RecodeLimitationState.Enabled;
        }
        else if (license.IsLimitationVisible(limitationID))
        {
          // Visible but not granted gives Disabled; not visible gives Hidden.
          result = RecodeLimitationState.Disabled;
        }
        else
        {
          result = RecodeLimitationState.Hidden;
        }
      }
      if (!_licenseLimitationStateCache.ContainsKey(limitationID))
      {
        _licenseLimitationStateCache.Add(limitationID, result);
      }
      return result;
    }

    /// <summary>
    /// Asks the licence directly for LS_LIMITATION_DISABLED and bypasses the cache; a missing
    /// licence gives false here, not Hidden as in CheckLimitationState.
    /// </summary>
    internal static bool IsLimitationDisabled(LicenseLimitationId limitationID)
    {
      IApplicationLicense license = App.Current.License;
      if (license == null)
      {
        Logger.Error("No License object found!");
        return false;
      }
      return license.GetLimitationState(limitationID) == LimitationStates.LS_LIMITATION_DISABLED;
    }
  }
}
