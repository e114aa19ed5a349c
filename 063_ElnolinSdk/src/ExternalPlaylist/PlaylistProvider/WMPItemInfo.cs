/*
 * Wraps one Windows Media Player COM media object and reads its name, duration and string
 * attributes. The constructor snapshots the attribute names once, and `TryGetAttributeValue`
 * queries `getItemInfo` only for names in that snapshot. `MediaType` and `Path` cache their first
 * lookup. `Dispose` releases the COM object and sets it to null, after which `Name` returns "" and
 * `Duration` returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using WMPLib;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
  /// <summary>
  ///   Extract technical information about a track from the provided WMP media object.
  /// </summary>
  public class WMPItemInfo : IDisposable
  {
    public string Name
    {
      get
      {
        if (media != null)
          return media.name;
        return string.Empty;
      }
    }

    public double Duration
    {
      get
      {
        if (media != null)
          return media.duration;
        return 0.0;
      }
    }

    /// <summary>
    /// The first result is cached, even an empty string, so a missing attribute is looked up only
    /// once.
    /// </summary>
    public string MediaType
    {
      get
      {
        if (mediaType == null)
        {
          if (!this.TryGetAttributeValue("MediaType", out mediaType))
            mediaType = string.Empty;
        }

        return mediaType;
      }
    }

    public string Path
    {
      get
      {
        if (path == null)
        {
          if (!this.TryGetAttributeValue("SourceURL", out path))
            path = string.Empty;
        }

        return path;
      }
    }

    private WMPLib.IWMPMedia media = null;
    private readonly IEnumerable<string> properties = null;
    private string mediaType = null;
    private string path = null;

    #region Clean-up
    public WMPItemInfo(IWMPMedia media)
    {
      if (media == null)
        throw new ArgumentNullException("media");

      this.media = media;
      try
      {
        // `ToList` enumerates immediately, so COM errors raised while listing names are caught
        // here; on error the list is empty and every lookup then returns false.
        properties = GetAttributeNames().ToList();
      }
      catch (System.Runtime.InteropServices.COMException ex)
      {
        properties = Enumerable.Empty<string>();
        System.Diagnostics.Trace.TraceError(ex.Message);
      }
    }

    /// <summary>
    /// The finalizer passes false, which releases nothing, so the COM object is freed only by an
    /// explicit `Dispose`.
    /// </summary>
    ~WMPItemInfo()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (disposing && media != null)
      {
        // `ReleaseComObject` drops this runtime wrapper's reference to the COM object.
        Marshal.ReleaseComObject(media);
        media = null;
      }
    }
#endregion

    /// <summary>
    /// Uses a linear, case-sensitive exact match against the snapshot of names; if the COM call
    /// fails, it returns false with an empty value.
    /// </summary>
    public bool TryGetAttributeValue(string key, out string value)
    {
      if (this.properties.Any((string name) => name == key))
      {
        try
        {
          value = media.getItemInfo(key);
          return true;
        }
        catch (System.Runtime.InteropServices.COMException ex)
        {
          System.Diagnostics.Trace.TraceError(ex.Message);
        }
      }

      value = string.Empty;
      return false;
    }

    private IEnumerable<string> GetAttributeNames()
    {
      // `attributeCount` is read again on each pass, and the names are yielded for indices 0 to
      // count−1.
      for (int i = 0; i < media.attributeCount; i++)
      {
        yield return media.getAttributeName(i);
      }
    }
  }
}
