/*
 * Registers a folder with the shared media index: the path becomes a media object id through the
 * path mapper, that id is added to the indexed folders, and any exception is reported as false
 * instead of being thrown.
 */
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Recode.MediaLibraryProvider;
using Ellemex.Recode.Utilities;
using System;

namespace Ellemex.Recode.Helper
{
  internal static class MediaFileExporter
  {
    public static bool AddFolderToIndex(string path)
    {
      try
      {
        ISharedIndexedFolderSettings folderSetting = SmmHelper.GetInstance().SharedIndexedFolderSettings;
        IMediaPath fileperspath = new MediaPath(path, true);
        MediaObjectId id = SmmHelper.GetInstance().PathMapper.GetObjectId(fileperspath);
        folderSetting.AddFolder(id);
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }
  }
}
