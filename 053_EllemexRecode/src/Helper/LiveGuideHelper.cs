using System;
using Microsoft.Win32;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The live guide's settings kept for the user (HKCU\Software\Ellemex\Recode\LiveGuide): the
    /// program version for which the guide was last switched on, and a request (from the command
    /// line) to switch it on at the next start.
    /// </summary>
    public sealed class LiveGuideHelper
    {
        private const string KeyPath = @"Software\Ellemex\Recode\LiveGuide";
        private static readonly LiveGuideHelper _instance = new LiveGuideHelper();

        private LiveGuideHelper()
        {
        }

        public static LiveGuideHelper Instance
        {
            get { return _instance; }
        }

        public string GetLastLiveGuideAppVersion()
        {
            return Read("LastAppVersion") as string ?? string.Empty;
        }

        public void SetLastLiveGuideAppVersion(string appVersion)
        {
            Write("LastAppVersion", appVersion ?? string.Empty, RegistryValueKind.String);
        }

        public bool GetIsEnableLiveGuide()
        {
            var value = Read("EnableLiveGuide");
            return value is int && (int)value != 0;
        }

        public void SetIsEnableLiveGuide(bool enable)
        {
            Write("EnableLiveGuide", enable ? 1 : 0, RegistryValueKind.DWord);
        }

        private static object Read(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key == null ? null : key.GetValue(name);
            }
        }

        private static void Write(string name, object value, RegistryValueKind kind)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value, kind);
            }
        }
    }
}
