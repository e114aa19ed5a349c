/*
 * Reads the iTunes XML library from the user's Music folder and plugs it into the
 * external-playlist provider framework. `PlaylistInfos` parses the playlist entries on every
 * access, while `TrackInfos` parses the track entries once and caches them in a static field until
 * `UpdatePlaylists` clears it. `WatchedFolders` reports the XML file and the .itl file to the base
 * class, and the two factory methods supply a listing task and an import task, the latter fed with
 * the cached tracks. `ITunesTrackInfo` flattens one plist dict into a key-to-text map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.UXLibrary.Controls.SourceTree;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
  /// <summary>
  /// An `Export` with no contract exports this class under its own type through MEF.
  /// </summary>
  [Export]
  public class ITunesPlaylistProvider : ExternalPlaylistProvider
  {
    private const string ITunesFolderName = "ITunes";

    private const string ITunesLibraryFilename = @"ITunes Music Library.xml";
    private const string ITunesLibrary = "iTunes Library.itl";

    /// <summary>
    /// Recomputed on each access as the `MyMusic` folder plus "ITunes".
    /// </summary>
    private static string ITunesFolder
    {
      get
      {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), ITunesFolderName);
      }
    }

    private static string ITunesLibraryXmlFileName
    {
      get
      {
        return Path.Combine(ITunesFolder, ITunesLibraryFilename);
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static IEnumerable<ITunesPlaylistInfo> PlaylistInfos
    {
      get
      {
        if (!File.Exists(ITunesLibraryXmlFileName))
          return null; // iTunes are not installed

        try
        {
          using (TextReader reader = new StreamReader(ITunesLibraryXmlFileName, Encoding.UTF8))
          {
            // `ToList` forces the parse while the reader is still open; a lazy query would read
            // only after the `using` had disposed the reader. The path matches each dict inside
            // arrays under the root dict.
            return XDocument.Load(reader).XPathSelectElements("/plist/dict/array/dict")
              .Select(playlist => new ITunesPlaylistInfo(playlist))
              .ToList();
          }
        }
        catch (Exception ex)
        {
          MHStackTrace.Instance.Trace(ex);
          return Enumerable.Empty<ITunesPlaylistInfo>();
        }
      }
    }

    private static IEnumerable<ITunesTrackInfo> trackInfos;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static IEnumerable<ITunesTrackInfo> TrackInfos
    {
      get
      {
        if (!File.Exists(ITunesLibraryXmlFileName))
          return null; // iTunes are not installed

        // the cast to ToList is needed because of a delayed execution issue: https://stackoverflow.com/questions/5146034/lazy-evaluation-in-c-sharp
        if (trackInfos == null)
        {
          try
          {
            using (TextReader reader = new StreamReader(ITunesLibraryXmlFileName, Encoding.UTF8))
            {
              // The path matches each dict nested in a dict under the root dict, one per track
              // entry.
              trackInfos = XDocument.Load(reader).XPathSelectElements("/plist/dict/dict/dict")
                .Select(track => new ITunesTrackInfo(track))
                .ToList();
            }
          }
          catch (Exception ex)
          {
            MHStackTrace.Instance.Trace(ex);
            trackInfos = Enumerable.Empty<ITunesTrackInfo>();
          }
        }

        return trackInfos;
      }
    }
    /// <summary>
    /// Yields nothing when the folder is absent; otherwise it yields two folder and file-name
    /// pairs.
    /// </summary>
    protected override IEnumerable<KeyValuePair<string, string>> WatchedFolders
    {
      get
      {
        if (ITunesFolder != null && Directory.Exists(ITunesFolder))
        {
          // ITunes Library XML
          yield return new KeyValuePair<string, string>(ITunesFolder, ITunesLibraryFilename);
          // ITunes Library DB
          yield return new KeyValuePair<string, string>(ITunesFolder, ITunesLibrary);
        }
      }
    }

    public override ExternalPlaylistCategory Category
    {
      get
      {
        return ExternalPlaylistCategory.ITunes;
      }
    }

    /// <summary>
    /// The base update runs first, and then the cache is cleared so the next `TrackInfos` read
    /// reparses the changed file.
    /// </summary>
    protected override void UpdatePlaylists(IEnumerable<IExternalPlaylistViewModel> newPlaylists)
    {
      base.UpdatePlaylists(newPlaylists);
      trackInfos = null; // update data structures on next request
    }

    protected override GetExternalPlaylistsTask CreateGetPlaylistsTask()
    {
      return new GetITunesPlaylistTask();
    }

    /// <summary>
    /// `TrackInfos` is evaluated here, when the task is created, and may be null if the XML file is
    /// missing.
    /// </summary>
    protected override ImportExternalPlaylistTask CreateImportPlaylistTask()
    {
      return new ImportITunesPlaylistTask(TrackInfos);
    }
  }

  /// <summary>
  ///   Extract technical information about a track from the provided XElement fragment.
  /// </summary>
  public class ITunesTrackInfo
  {
    /// <summary>
    /// Returns 0 when "Track ID" is absent; `Int32.Parse` throws on text that is not a number or is
    /// outside the Int32 range, so "1234" gives 1234.
    /// </summary>
    public Int32 TrackId
    {
      get
      {
        string trackId;
        if (!Values.TryGetValue("Track ID", out trackId))
          return 0;

        return Int32.Parse(trackId, System.Globalization.CultureInfo.InvariantCulture);
      }
    }

    public Dictionary<string, string> Values
    {
      get
      {
        return values;
      }
    }

    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    /// <summary>
    /// A plist dict alternates key and value elements, so
    /// `&lt;key&gt;Name&lt;/key&gt;&lt;string&gt;Song&lt;/string&gt;&lt;key&gt;Compilation&lt;/key&gt;&lt;true/&gt;`
    /// gives Name→"Song" and Compilation→"true". A value of any other type, such as a nested dict
    /// or array, is dropped but still consumes its key. A key whose text is empty leaves `key`
    /// empty, so the next element is read as a key.
    /// </summary>
    public ITunesTrackInfo(XContainer fragment)
    {
      if (fragment == null)
        throw new ArgumentNullException("fragment");

      try
      {
        string key = string.Empty;

        foreach (var e in fragment.Elements())
        {
          if (string.IsNullOrEmpty(key))
          {
            key = e.Value;
          }
          else
          {
            switch (e.Name.LocalName)
            {
              case "string":
              case "integer":
              case "date":
                // A duplicate key makes `Dictionary.Add` throw `ArgumentException`, which the
                // `XmlException` handler does not catch.
                values.Add(key, e.Value);
                break;

              case "true":
              case "false":
                values.Add(key, e.Name.LocalName);
                break;

              default:
                break;
            }

            key = string.Empty;
          }
        }
      }
      catch (XmlException ex)
      {
        // Only XML errors are caught here, and any pairs collected before the error stay in
        // `values`.
        System.Diagnostics.Trace.TraceError(ex.Message);
      }
    }
  }
}
