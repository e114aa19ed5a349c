using Microsoft.Win32;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The user's AutoPlay choices for inserted video discs. Reset drops the choices that name a
    /// handler of this program, so Windows asks again (its default) when such a disc comes in.
    /// </summary>
    public static class AutoplayHandlersDefaults
    {
        private const string UserChosenHandlersKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers\UserChosenExecuteHandlers";
        private const string HandlerPrefix = "EllemexRecode";

        private static readonly string[] DiscEvents = { "PlayDVDMovieOnArrival", "PlayBluRayOnArrival" };

        public static void Reset()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(UserChosenHandlersKey, true))
            {
                if (key == null)
                {
                    return;
                }
                foreach (var discEvent in DiscEvents)
                {
                    var handler = key.GetValue(discEvent) as string;
                    if (handler != null && handler.StartsWith(HandlerPrefix, System.StringComparison.OrdinalIgnoreCase))
                    {
                        key.DeleteValue(discEvent, false);
                    }
                }
            }
        }
    }
}
