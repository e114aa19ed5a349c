using System;
using Ellemex.License;

namespace Disc2Device.Helper
{
  /// <summary>
  /// Questions to the program's licence (App.License); without a licence object every answer is
  /// the unlicensed one.
  /// </summary>
  public static class LicenseHelper
  {
    public static bool GetUpdateState(out string sVersion, out string sReleaseNote, ref bool bForceUpdate)
    {
      IApplicationLicense license = App.Current.License;
      sVersion = String.Empty;
      sReleaseNote = String.Empty;
      if (license != null)
      {
        return license.GetUpdateState(out sVersion, out sReleaseNote, ref bForceUpdate);
      }
      return false;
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

    /// <summary>
    /// True when the licence in use is the trial product.
    /// </summary>
    public static bool IsTrailVersion()
    {
      IApplicationLicense license = App.Current.License;
      return license != null && license.GetProductId() == EllemexProductId.TrialVideo;
    }

    public static int GetLimitation(LicenseLimitationId id, int flag)
    {
      IApplicationLicense license = App.Current.License;
      if (license != null)
      {
        return license.GetLimitation(id, (GetLimitation_Flag)flag);
      }
      return 0;
    }
  }
}
