/*
 * Holds the media kind strings selected for scanning and exposes each kind as a bool property. The
 * list of strings is the only state: every getter reads it, and every setter edits it through
 * SetScannedType and then raises a property change. MediaKindsString joins the current list into
 * one comma-separated lowercase value. The video group setter resets the three video kinds
 * together and signals VideoTypeChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Picker.DataModel
{
  public class MediaTypeDataModel : DataModelBase
  {
    /// <summary>
    /// A null argument selects the defaults video, picture and music. Otherwise the given strings
    /// are copied in order, so later changes to the source do not affect this model.
    /// </summary>
    public MediaTypeDataModel( IEnumerable<string> mediaKindsStrings )
    {
      if (mediaKindsStrings != null)
      {
        MediaKindsStrings = new List<string>();
        foreach (string mediaKindStr in mediaKindsStrings)
          MediaKindsStrings.Add(mediaKindStr);
      }
      else
      {
        MediaKindsStrings = new List<string>() { "video", "picture", "music" };
      }
    }

    private const string mediaKindStringSplitter = ",";

    public string MediaKindsString
    {
      get {
        // For example, the default list yields "video,picture,music".
        var kinds = MediaKindsStrings.Select(k => k.ToString().ToLowerInvariant());
        return String.Join(mediaKindStringSplitter, kinds);
      }
    }

    private List<string> MediaKindsStrings
    {
      get;
      set;
    }

    /// <summary>
    /// Adds the kind only when it is absent and removes it only when it is present, so setting the
    /// same value twice leaves the list unchanged.
    /// </summary>
    private void SetScannedType( string mediaKind, bool isSelected )
    {
      if (isSelected && !MediaKindsStrings.Contains(mediaKind))
      {
        MediaKindsStrings.Add(mediaKind);
      }
      else
      {
        if (!isSelected && MediaKindsStrings.Contains(mediaKind))
        {
          MediaKindsStrings.Remove(mediaKind);
        }
      }
    }

    public bool IsMusicScanned
    {
      get { return IsMediaKindScanned("music"); }
      set
      {
        SetScannedType("music", value);
        DoRaisePropertyChanged("IsMusicScanned");
      }
    }

    public bool IsPictureScanned
    {
      get { return IsMediaKindScanned("picture"); }
      set
      {
        SetScannedType("picture", value);
        DoRaisePropertyChanged("IsPictureScanned");
      }
    }

    public bool IsTVShowScanned
    {
      get { return IsMediaKindScanned("video/tvshow"); }
      set
      {
        SetScannedType("video/tvshow", value);
        DoRaisePropertyChanged("IsTVShowScanned");
      }
    }

    public bool IsMovieScanned
    {
      get { return IsMediaKindScanned("video/movie"); }
      set
      {
        SetScannedType("video/movie", value);
        DoRaisePropertyChanged("IsMovieScanned");
      }
    }

    public bool IsMyVideoScanned
    {
      get { return IsMediaKindScanned("video"); }
      set
      {
        SetScannedType("video", value);
        DoRaisePropertyChanged("IsMyVideoScanned");
      }
    }

    private bool IsMediaKindScanned( string mediaKind )
    {
      return MediaKindsStrings != null && MediaKindsStrings.Contains(mediaKind);
    }

    public event EventHandler<EventArgs> VideoTypeChange;

    /// <summary>
    /// Reads true when any of the three video kinds is selected. Setting true selects only the
    /// plain video kind and clears TV show and movie; setting false clears all three. Either way,
    /// each child setter raises its own change, then VideoTypeChange fires, then this property's
    /// change.
    /// </summary>
    public bool IsVideoFileScanned
    {
      get { return IsTVShowScanned || IsMovieScanned || IsMyVideoScanned; }
      set
      {
        if (value)
        {
          IsTVShowScanned = false;
          IsMovieScanned = false;
          IsMyVideoScanned = true;

          this.VideoTypeChange?.Invoke(this, new EventArgs());
        }
        else
        {
          IsTVShowScanned = false;
          IsMovieScanned = false;
          IsMyVideoScanned = false;

          this.VideoTypeChange?.Invoke(this, new EventArgs());
        }

        DoRaisePropertyChanged("IsVideoFileScanned");
      }
    }
  }
}
