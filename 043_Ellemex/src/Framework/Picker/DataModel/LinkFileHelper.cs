/*
 * Reads and writes Windows shortcut files through the shell's COM link object. GetLinkedPath loads
 * a shortcut and returns its target, while SaveLinkedPath points a new link at a path and saves
 * it. Each call creates its own COM object and releases it before returning.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Ellemex.Duplicate;

namespace Ellemex.Framework.Picker.DataModel
{
  internal static class LinkFileHelper
  {
    public static string GetLinkedPath( string lnkFileName )
    {
      // A null name is reported through Trace.Fail and returns null instead of throwing.
      if (null == lnkFileName)
      {
        Trace.Fail("lnkFileName is null");
        return null;
      }

      CShellLink link = new CShellLink();
      IShellLinkW linkW = link as IShellLinkW;
      string filepath = null;
      if (null != linkW)
      {
        IPersistFile pFile = linkW as IPersistFile;
        if (null != pFile)
        {
          pFile.Load(lnkFileName, 0);
          StringBuilder filePathBuffer = new StringBuilder(2048);
          // Setting Length to Capacity gives GetPath a writable region of 2048 characters to fill.
          filePathBuffer.Length = filePathBuffer.Capacity;
          NativeMethods._WIN32_FIND_DATAW lpFindData = new NativeMethods._WIN32_FIND_DATAW();

          linkW.GetPath(filePathBuffer, filePathBuffer.Length, ref lpFindData, (uint)SLGP_FLAGS.SLGP_UNCPRIORITY);

          filepath = filePathBuffer.ToString();
        }
      }
      Marshal.ReleaseComObject(link);

      return filepath;
    }

    public static bool SaveLinkedPath( string linkFileName, string linkedPath )
    {
      bool succeeded = false;

      CShellLink link = new CShellLink();
      IShellLinkW linkW = link as IShellLinkW;
      if (null != linkW)
      {
        linkW.SetPath(linkedPath);
        IPersistFile pFile = linkW as IPersistFile;
        if (null != pFile)
        {
          // The ComTypes Save returns nothing, so a failing HRESULT surfaces as an exception and
          // never reaches the line that sets succeeded.
          pFile.Save(linkFileName, true);
          succeeded = true;
        }
      }
      Marshal.ReleaseComObject(link);

      return succeeded;
    }
  }

}
