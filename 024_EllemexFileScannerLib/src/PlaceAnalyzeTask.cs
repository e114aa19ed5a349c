using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Xml;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;

[assembly: InternalsVisibleTo("Ellemex.FileScannerLib.Tests")]

namespace Ellemex.FileScannerLib
{
  /// <summary>
  /// Groups the photos and videos that hold a GPS position into places of one place type. A file
  /// within the match distance of a file of a place joins it; otherwise the position is looked up
  /// on the OpenStreetMap Nominatim server (reverse geocoding) and the file starts a new place
  /// named after the address. Local places are places of a locality: a file whose address names
  /// the locality of a place joins it too. Event places are the spots themselves. A file is
  /// analysed once it belongs to a local and an event place; files the user placed, or whose
  /// position has no address, are left as they are. Runs only while place analysis is licensed
  /// and stops when the server can't be reached (the files are analysed on a later run).
  /// </summary>
  public class PlaceAnalyzeTask : ScanningTask
  {
    private const int ChunkSize = 20;
    private const double EarthRadius = 6371000;

    private readonly PlaceMatchParameter matchParameter;
    private readonly HashSet<long> triedFiles = new HashSet<long>();

    /// <summary>
    /// Initializes a new instance of the <see cref="PlaceAnalyzeTask"/> class.
    /// </summary>
    /// <param name="libraryAdapter">The library adapter.</param>
    /// <param name="matchParameter">How close positions of one place are.</param>
    /// <param name="placeType">The type of the places the task builds (LocalPlace or EventPlace).</param>
    public PlaceAnalyzeTask(LibraryAdapter libraryAdapter, PlaceMatchParameter matchParameter, PlaceType placeType)
      : base(TaskPriority.Low, libraryAdapter)
    {
      if (matchParameter == null)
      {
        throw new ArgumentNullException(nameof(matchParameter));
      }

      this.matchParameter = matchParameter;
      PlaceType = placeType;
    }

    /// <summary>
    /// Whether place analysis is licensed (set from the licence by the places service).
    /// </summary>
    public static bool IsLicensed { get; set; }

    /// <summary>
    /// The base address of the Nominatim server that positions are looked up on.
    /// </summary>
    public static string OSMNominatimServer { get; set; }

    public PlaceType PlaceType { get; private set; }

    protected override bool ProcessChunk()
    {
      return AnalyzeNextFiles(action => LibraryAdapter.Invoke(action, DispatcherPriority.Normal));
    }

    /// <summary>
    /// Analyses the next files; the library is reached through invoke (on its thread), the
    /// server from the calling thread. False when nothing is left or the server can't be reached.
    /// </summary>
    internal bool AnalyzeNextFiles(Action<Action<Ellemex.Framework.MediaLibrary.MediaLibrary>> invoke)
    {
      if (!IsLicensed || string.IsNullOrEmpty(OSMNominatimServer))
      {
        return false;
      }

      List<PlacedPosition> files = null;
      invoke(mediaLibrary => files = QueryFiles(mediaLibrary));
      if (files.Count == 0)
      {
        return false;
      }

      foreach (var file in files)
      {
        triedFiles.Add(file.FileKey);
        long placeKey = 0;
        invoke(mediaLibrary => placeKey = FindNearPlace(mediaLibrary, file));
        if (placeKey == 0)
        {
          GPSPlace address;
          if (!TryLookUp(file.Latitude, file.Longitude, out address))
          {
            return false;
          }

          if (address == null)
          {
            continue;
          }

          invoke(mediaLibrary => placeKey = FindOrCreatePlace(mediaLibrary, address));
        }

        invoke(mediaLibrary => AddToPlace(mediaLibrary, file.FileKey, placeKey));
      }

      return true;
    }

    private List<PlacedPosition> QueryFiles(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
    {
      var entities = mediaLibrary.Entities;
      long placeType = (long)PlaceType;
      var kinds = new[] { Ellemex.Framework.MediaLibrary.MediaLibrary.MediaKindPictureString, Ellemex.Framework.MediaLibrary.MediaLibrary.MediaKindVideoString };
      var placedFiles = from placeFile in entities.PlaceFile
                        join place in entities.Place on placeFile.FKPlace equals place.PKPlace
                        where place.PlaceType == placeType
                        select placeFile.FKFile;

      // The analysed mark lives in the state bits, so it is read on the loaded files.
      return entities.File
        .Where(file => file.Latitude != null && file.Longitude != null && kinds.Contains(file.MediaKindString) && !placedFiles.Contains(file.PKFile))
        .OrderBy(file => file.PKFile)
        .ToList()
        .Where(file => !file.IsPlaceAnalyzed && !triedFiles.Contains(file.PKFile))
        .Take(ChunkSize)
        .Select(file => new PlacedPosition(file.PKFile, file.Latitude.Value, file.Longitude.Value))
        .ToList();
    }

    private long FindNearPlace(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, PlacedPosition file)
    {
      var entities = mediaLibrary.Entities;
      long placeType = (long)PlaceType;
      var positions = (from placeFile in entities.PlaceFile
                       join place in entities.Place on placeFile.FKPlace equals place.PKPlace
                       join placed in entities.File on placeFile.FKFile equals placed.PKFile
                       where place.PlaceType == placeType && placed.Latitude != null && placed.Longitude != null
                       select new { place.PKPlace, placed.PKFile, placed.Latitude, placed.Longitude }).ToList();

      var nearest = positions
        .Select(position => new { position.PKPlace, Distance = Distance(file.Latitude, file.Longitude, position.Latitude.Value, position.Longitude.Value) })
        .Where(position => position.Distance <= matchParameter.MaxDistance)
        .OrderBy(position => position.Distance)
        .FirstOrDefault();
      return nearest == null ? 0 : nearest.PKPlace;
    }

    private long FindOrCreatePlace(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, GPSPlace address)
    {
      string name = address.City ?? address.County ?? address.Region ?? address.StateDistrict ?? address.State ?? address.Country;
      string country = address.Country;
      long placeType = (long)PlaceType;
      if (PlaceType == PlaceType.LocalPlace)
      {
        var locality = mediaLibrary.Entities.Place
          .Where(place => place.PlaceType == placeType && place.DisplayName == name && (place.Country == country || (place.Country == null && country == null)))
          .FirstOrDefault();
        if (locality != null)
        {
          return locality.PKPlace;
        }
      }

      return Place.CreatePlace(mediaLibrary.Entities, address.City, address.County, address.Region, address.StateDistrict, address.State, address.Country, address.CountryCode, name, placeType).PKPlace;
    }

    private static void AddToPlace(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, long fileKey, long placeKey)
    {
      var entities = mediaLibrary.Entities;
      var place = entities.Place.First(item => item.PKPlace == placeKey);
      place.AddFile(fileKey);
      mediaLibrary.Save(true);

      var types = (from placeFile in entities.PlaceFile
                   join linked in entities.Place on placeFile.FKPlace equals linked.PKPlace
                   where placeFile.FKFile == fileKey
                   select linked.PlaceType).ToList();
      if (types.Contains((long)PlaceType.LocalPlace) && types.Contains((long)PlaceType.EventPlace))
      {
        var file = entities.File.First(item => item.PKFile == fileKey);
        file.IsPlaceAnalyzed = true;
        mediaLibrary.Save(true);
      }
    }

    /// <summary>
    /// Looks the position up on the server. False when the server can't be reached; a true
    /// answer without an address gives null.
    /// </summary>
    private static bool TryLookUp(double latitude, double longitude, out GPSPlace address)
    {
      address = null;
      var url = string.Format(CultureInfo.InvariantCulture, "{0}/reverse?format=xml&lat={1}&lon={2}&addressdetails=1", OSMNominatimServer.TrimEnd('/'), latitude, longitude);
      string countryCode = null, country = null, state = null, stateDistrict = null, region = null, county = null, city = null;
      bool found = false;
      try
      {
        var request = (HttpWebRequest)WebRequest.Create(new Uri(url));
        using (var response = request.GetResponse())
        using (var reader = new XmlTextReader(response.GetResponseStream()))
        {
          reader.DtdProcessing = DtdProcessing.Ignore;
          reader.XmlResolver = null;
          if (reader.ReadToFollowing("addressparts"))
          {
            found = true;
            reader.Read();
            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.Name == "addressparts"))
            {
              // Reading an element's content moves on to the next node.
              switch (reader.NodeType == XmlNodeType.Element ? reader.Name : null)
              {
                case "country_code": countryCode = reader.ReadElementContentAsString(); break;
                case "country": country = reader.ReadElementContentAsString(); break;
                case "state": state = reader.ReadElementContentAsString(); break;
                case "state_district": stateDistrict = reader.ReadElementContentAsString(); break;
                case "region": region = reader.ReadElementContentAsString(); break;
                case "county": county = reader.ReadElementContentAsString(); break;
                case "city":
                case "town":
                case "village":
                  string locality = reader.ReadElementContentAsString();
                  city = city ?? locality;
                  break;
                default: reader.Read(); break;
              }
            }
          }
        }
      }
      catch (WebException exception)
      {
        System.Diagnostics.Trace.TraceWarning(exception.Message);
        return false;
      }
      catch (IOException exception)
      {
        System.Diagnostics.Trace.TraceWarning(exception.Message);
        return false;
      }
      catch (XmlException exception)
      {
        System.Diagnostics.Trace.TraceWarning(exception.Message);
      }

      if (found && (city ?? county ?? region ?? stateDistrict ?? state ?? country) != null)
      {
        address = new GPSPlace(countryCode, country, state, stateDistrict, region, county, city);
      }

      return true;
    }

    /// <summary>
    /// The great-circle distance in metres.
    /// </summary>
    private static double Distance(double latitude1, double longitude1, double latitude2, double longitude2)
    {
      double toRadians = Math.PI / 180;
      double dLatitude = (latitude2 - latitude1) * toRadians;
      double dLongitude = (longitude2 - longitude1) * toRadians;
      double a = Math.Sin(dLatitude / 2) * Math.Sin(dLatitude / 2)
                 + Math.Cos(latitude1 * toRadians) * Math.Cos(latitude2 * toRadians) * Math.Sin(dLongitude / 2) * Math.Sin(dLongitude / 2);
      return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    private sealed class PlacedPosition
    {
      public PlacedPosition(long fileKey, double latitude, double longitude)
      {
        FileKey = fileKey;
        Latitude = latitude;
        Longitude = longitude;
      }

      public long FileKey { get; private set; }

      public double Latitude { get; private set; }

      public double Longitude { get; private set; }
    }
  }
}
