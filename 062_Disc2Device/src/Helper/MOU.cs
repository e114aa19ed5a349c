/*
 * Loads mou.dll at run time, looks up its CheckUpdate4App export, calls it through a delegate and
 * returns its int. A load or a lookup that fails returns 0 without calling anything, and the
 * library is freed again after every call.
 */
using System;
using System.Runtime.InteropServices;

namespace Disc2Device.Helper
{
  /// <summary>
  /// The maker's update library (mou.dll). Where it is not installed the application counts as up
  /// to date (state 0).
  /// </summary>
  public static class MOU
  {
    /// <summary>
    /// StdCall with Unicode marshalling, so each string reaches the export as a UTF-16 pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    private delegate int CheckUpdate4AppFunc(string genName, int productId, int appId, string appVersion, string appName);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern IntPtr LoadLibrary(string fileName);

    [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
    private static extern IntPtr GetProcAddress(IntPtr module, string procName);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool FreeLibrary(IntPtr module);

    public static int CheckUpdate4App(string genName, int productId, int appId, string appVersion, string appName)
    {
      IntPtr module;
      try
      {
        module = LoadLibrary("mou.dll");
      }
      catch (DllNotFoundException)
      {
        return 0;
      }
      catch (EntryPointNotFoundException)
      {
        return 0;
      }
      if (module == IntPtr.Zero)
      {
        return 0;
      }
      try
      {
        IntPtr proc = GetProcAddress(module, "CheckUpdate4App");
        if (proc == IntPtr.Zero)
        {
          return 0;
        }
        var checkUpdate = (CheckUpdate4AppFunc)Marshal.GetDelegateForFunctionPointer(proc, typeof(CheckUpdate4AppFunc));
        return checkUpdate(genName, productId, appId, appVersion, appName);
      }
      finally
      {
        // Runs after the export has returned, and also on the early 0 return, so each call leaves
        // the library unloaded.
        FreeLibrary(module);
      }
    }
  }
}
