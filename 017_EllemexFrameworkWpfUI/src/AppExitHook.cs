/*
 * Runs at exit as the counterpart of the startup hook. It disposes the system preference monitor
 * kept in GlobalObjects, if one was created, clears the reference, and logs which case applied.
 */
using System.Windows;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.Wpf.UI
{
    class AppExitHook
    {
        public AppExitHook()
        {
            Logger.Debug("Entered exit hook for Wpf.UI");

            // unregister high contrast mode client. 
            if (GlobalObjects.HighContrastModeRecognition != null) {
                Logger.Debug("HighContrastModeRecognition handler exists, disposing");
                GlobalObjects.HighContrastModeRecognition.Dispose();
                GlobalObjects.HighContrastModeRecognition = null;
            } else {
                Logger.Debug("HighContrastModeRecognition handler does not exist");
            }

            Logger.Debug("Exited exit hook for Wpf.UI");
        }
    }
}
