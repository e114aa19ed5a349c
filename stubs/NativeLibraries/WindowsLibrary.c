/* Stand-in for the native library WindowsLibrary.dll whose splash screen Duplicate (043) shows and hides at
   start (App.NDMShowSplashScreen, NDMHideSplashScreen). It has no splash screen: nothing is shown or hidden, and
   each call answers -1. */
#define EXPORT __declspec(dllexport)

EXPORT int NDMShowSplashScreen(void) { return -1; }
EXPORT int NDMHideSplashScreen(void) { return -1; }
