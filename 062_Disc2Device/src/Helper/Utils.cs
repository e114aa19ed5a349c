using System.IO;
using Ellemex.License;
using SolutionExplorerCLI;

namespace Disc2Device.Helper
{
  public static class Utils
  {
    /// <summary>
    /// The installed application's program file, or an empty string when it is not installed.
    /// </summary>
    public static string GetEllemexApplicationPath(EllemexApplicationId applicationId)
    {
      try
      {
        var se = SEFactory.CreateSolutionExplorerInstance((int)App.EllemexAppId);
        if (se != null && se.IsInstalledApp((int)applicationId))
        {
          var info = se[(int)applicationId];
          if (info != null && File.Exists(info.InstallationPath))
          {
            return info.InstallationPath;
          }
        }
      }
      catch (SEInternalErrorException)
      {
      }
      return string.Empty;
    }
  }
}
