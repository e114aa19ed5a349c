using System;
using System.Collections.Generic;
using System.IO;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.FileScannerLib
{
  /// <summary>
  /// Tells the shared media management (the object id path mapper that the other programs share)
  /// about changes the indexer sees in the library's folders: an indexed folder is mapped, a removed
  /// folder that is gone from the disk is forgotten (one only left out of the library keeps its ids
  /// for the other programs), and a renamed or moved folder is mapped to its new
  /// path, so that the object ids of the files in it (and the metadata stored under them) stay.
  /// </summary>
  public class SmmUpdateReporting
  {
    private readonly LibraryAdapter libraryAdapter;

    public SmmUpdateReporting(LibraryAdapter libraryAdapter)
    {
      this.libraryAdapter = libraryAdapter;
    }

    public void ReportNewFolder(IndexedFolder folder)
    {
      var mapper = PathMapperOfLibrary;
      if (mapper != null && folder != null)
      {
        mapper.GetObjectId(new MediaPath(new Uri(folder.FolderPath), true));
      }
    }

    public void ReportDeletedFolder(IndexedFolder folder)
    {
      var mapper = PathMapperOfLibrary;
      if (mapper != null && folder != null && !Directory.Exists(folder.FolderPath))
      {
        mapper.DeleteVolume(new MediaPath(new Uri(folder.FolderPath), true));
      }
    }

    /// <summary>
    /// Called after the renames on disk and before the library's entries are updated. A renamed
    /// folder keeps its number in the path mapper; a renamed file gets the id of its new name when
    /// it is next asked for (a file's id is its folder's number and its name).
    /// </summary>
    public static void ReportRenamedItems(IEnumerable<FileUpdateInfo> infos)
    {
      ReportRenamedItems(infos, Framework.MediaLibrary.MediaLibrary.ObjectIdPathMapper);
    }

    internal static void ReportRenamedItems(IEnumerable<FileUpdateInfo> infos, IObjectIdPathMapper mapper)
    {
      if (mapper == null || infos == null)
      {
        return;
      }
      foreach (var info in infos)
      {
        if (info.OldFileUri != null && Directory.Exists(info.FileUri.LocalPath))
        {
          mapper.MoveFolder(new MediaPath(info.OldFileUri, true), new MediaPath(info.FileUri, true));
        }
      }
    }

    private IObjectIdPathMapper PathMapperOfLibrary
    {
      get { return libraryAdapter == null ? null : libraryAdapter.ObjectIdPathMapper; }
    }
  }
}
