/*
 * Declares stdcall entry points of mou.dll, passing strings as UTF-16, and uses them in
 * MouHelper.IsCanLaunchApp to decide whether an app may start. IsCanLaunchApp initializes the
 * library, calls CheckUpdate4App, uninitializes it and maps the returned code to a bool.
 */
using System;
using System.Runtime.InteropServices;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.Native
{
    public class MouNative
    {
        [DllImport("mou.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Init();

        [DllImport("mou.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int UnInit();

        [DllImport("mou.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern int CheckUpdate4App(string genName, int productID, int AppID, string AppVersion, string AppName);
    }

    public class MouHelper
    {
        public static bool IsCanLaunchApp(string genName, int productID, int AppID, string AppVersion, string AppName)
        {
            LogHelper.UILogger.DebugFormat("Start IsCanLaunchApp, Gen:{0}, PID:{1}, APPID:{2}, APPVer:{3}, APPName:{4}", genName, productID, AppID, AppVersion, AppName);

            // Starts true, so an exception, such as mou.dll failing to load, is logged and the app
            // is still allowed to launch.
            bool isCanLaunchApp = true;
            try
            {
                MouNative.Init();

                var Result = MouNative.CheckUpdate4App(genName, productID, AppID, AppVersion, AppName);

                MouNative.UnInit();

                // Codes 0, 2 and 4 allow the launch; any other code, for example 1 or -1, blocks
                // it.
                switch (Result)
                {
                    case 0:
                    case 2:
                    case 4:
                        isCanLaunchApp = true;
                        break;
                    default:
                        isCanLaunchApp = false;
                        break;
                }
            }
            catch(Exception ex)
            {
                LogHelper.UILogger.Debug("IsCanLaunchApp exception", ex);
            }

            LogHelper.UILogger.DebugFormat("IsCanLaunchApp result:{0}", isCanLaunchApp);


            return isCanLaunchApp;
        }

    }
}
