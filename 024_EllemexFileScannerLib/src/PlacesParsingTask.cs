/*
 * Upgrades stored places so that each is typed as photo (0) or video (1), and splits a place whose
 * files include both kinds into two places. PlaceTypeUpgradeTask runs as a chain of sub-tasks held
 * in activeSubTask. QueryPlace hands out one place at a time. ProcessPlace classifies that place
 * from the media kinds of its linked files, then updates the place, its file links and its smart
 * album tags. When no places remain, ProcessPlaceGroup retypes or splits the city and country
 * groups, using the PlaceInfo results gathered in placeInfos. Each sub-task does its database work
 * inside LibraryAdapter.Invoke and saves there.
 */
#pragma warning disable CA1812

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.Library;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;

namespace Ellemex.FileScannerLib
{
  /// <summary>
  /// Holds seven address parts, which are set only by the constructor and are read-only from
  /// outside the class.
  /// </summary>
  internal sealed class GPSPlace
  {
    public GPSPlace(string countryCode, string country, string state, string stateDistrict, string region, string county, string city)
    {
      CountryCode = countryCode;
      Country = country;
      State = state;
      StateDistrict = stateDistrict;
      Region = region;
      County = county;
      City = city;
    }

    public string CountryCode { get; private set; }

    public string Country { get; private set; }

    public string State { get; private set; }

    public string StateDistrict { get; private set; }

    public string Region { get; private set; }

    public string County { get; private set; }

    public string City { get; private set; }
  }

  /// <summary>
  /// Calling ProcessChunk repeatedly moves the task through its steps: query a place, process it,
  /// repeat, then process the place groups, then finish.
  /// </summary>
  public class PlaceTypeUpgradeTask : ScanningTask
  {
    /// <summary>
    /// The number of places handed out per QueryPlace call; ProcessPlace reads only the first of
    /// them.
    /// </summary>
    private readonly int chunkSize = 1;
    /// <summary>
    /// The step the next ProcessChunk call runs; null means the task is finished.
    /// </summary>
    private Action activeSubTask;

    private IEnumerator<Place> itemEnumerator;
    /// <summary>
    /// The places not yet handed out; null once a Take returns fewer than chunkSize places.
    /// </summary>
    private List<Place> nextItems;
    /// <summary>
    /// Filled once, on the first QueryPlace call, so later calls reuse the same snapshot of places.
    /// </summary>
    private List<Place> allPlaceToProcess;
    /// <summary>
    /// Collects one result per processed place; ProcessPlaceGroup needs these to decide group
    /// types, so it must run after all places.
    /// </summary>
    private IList<PlaceInfo> placeInfos = new List<PlaceInfo>();
    private List<Place> placeToProcess;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlaceTypeUpgradeTask"/> class.
    /// </summary>
    /// <param name="libraryAdapter">The library adapter.</param>
    public PlaceTypeUpgradeTask(LibraryAdapter libraryAdapter) : base(TaskPriority.Low, libraryAdapter, null, null)
    {
      if (libraryAdapter == null)
      {
        throw new ArgumentNullException(nameof(libraryAdapter));
      }

      // Every run starts by querying places.
      activeSubTask = QueryPlace;
    }

    /// <summary>
    /// Processes the next chunk of the active task.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override bool ProcessChunk()
    {
      // Exceptions are only traced. A place that fails is left and the next one is queried;
      // any other failing step runs again on the next chunk.
      try
      {
        // ReSharper disable once ConstantConditionalAccessQualifier
        activeSubTask?.Invoke();
      }
      catch (Exception exception)
      {
        MHStackTrace.Instance.Trace(exception);
        // Delegate equality matches the same target and method, so this is true only when the
        // failing step was ProcessPlace; returning to QueryPlace skips that place.
        if (activeSubTask == (Action)ProcessPlace)
        {
          activeSubTask = QueryPlace;
        }
      }

      // ReSharper disable once ConstantConditionalAccessQualifier
      return activeSubTask != null;
    }

    private void QueryPlace()
    {
      LibraryAdapter.Invoke(mediaLibrary =>
      {
        if (allPlaceToProcess == null)
        {
          allPlaceToProcess = mediaLibrary.Entities.Place.ToList();
          // OfType drops null entries and makes a separate list to consume.
          nextItems = allPlaceToProcess.OfType<Place>().ToList();
        }
      },
        DispatcherPriority.Normal);

      if (nextItems != null)
      {
        placeToProcess = nextItems.Take(chunkSize).ToList();
        // With three places: the first call takes one and keeps two, and the third call takes the
        // last and keeps an empty list. The fourth call gets an empty Take, sets nextItems to null
        // and ends the place phase.
        nextItems = placeToProcess.Count == chunkSize ? nextItems.Skip(chunkSize).ToList() : null;
      }
      else
      {
        placeToProcess = null;
      }

      // No place left, so the task moves on to the group phase.
      if (placeToProcess.IsNullOrEmpty())
      {
        activeSubTask = ProcessPlaceGroup;
        return;
      }

      // Releases the enumerator from the previous chunk before it is replaced.
      itemEnumerator?.Dispose();

      itemEnumerator = placeToProcess.GetEnumerator();

      activeSubTask = ProcessPlace;
    }

    protected virtual void ProcessPlace()
    {
      // Reads only the first place of the chunk, which matches chunkSize of 1.
      var place = itemEnumerator.Take(chunkSize).ElementAt(0);
      LibraryAdapter.Invoke(mediaLibrary =>
        {
          var placeId = place.PKPlace;
          // Joins files to this place's PlaceFile rows, keeping each link with its file's media
          // kind.
          var placefilesKindStringList = mediaLibrary.Entities.File
            .SelectMany(file => mediaLibrary.Entities.PlaceFile, (file, placeFile) => new { file, placeFile })
            .Where(h => h.file.PKFile == h.placeFile.FKFile)
            .Where(h => h.placeFile.FKPlace == placeId)
            .Select(h => new
            {
              h.placeFile, h.file.MediaKindString
            }).ToList();

          PlaceInfo placeInfo;
          // Pictures and no videos: the place becomes a photo place. Its smart album tags of type
          // 3 that point to it get the same subtype.
          if (placefilesKindStringList.Any(item => string.Compare(item.MediaKindString, "Picture", StringComparison.OrdinalIgnoreCase) == 0) &&
              !placefilesKindStringList.Any(item => string.Compare(item.MediaKindString, "Video", StringComparison.OrdinalIgnoreCase) == 0))
          {
            place.PlaceType = 0;
            placeInfo = new PlaceInfo(placeId, PlaceFilesType.Photo, -1);
            placeInfos.Add(placeInfo);
            foreach (var smartAlbumTag in mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == 3)
              .Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == placeId).ToList())
            {
              smartAlbumTag.Subtype = (int)place.PlaceType;
            }

            mediaLibrary.Save(true);
            return;
          }

          // Videos and no pictures: the place becomes a video place.
          if (!placefilesKindStringList.Any(item => string.Compare(item.MediaKindString, "Picture", StringComparison.OrdinalIgnoreCase) == 0) &&
              placefilesKindStringList.Any(item => string.Compare(item.MediaKindString, "Video", StringComparison.OrdinalIgnoreCase) == 0))
          {
            place.PlaceType = 1;
            placeInfo = new PlaceInfo(placeId, PlaceFilesType.Video, -1);
            placeInfos.Add(placeInfo);
            foreach (var smartAlbumTag in mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == 3)
              .Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == placeId).ToList())
            {
              smartAlbumTag.Subtype = (int)place.PlaceType;
            }

            mediaLibrary.Save(true);
            return;
          }

          // Any other mix, including a place with no linked files, keeps the place and creates a
          // copy of type 1 to hold its videos.
          var newplace = Place.CreatePlace(mediaLibrary.Entities, place.City, place.County, place.Region, place.StateDistrict, place.State, place.Country, place.CountryCode, place.DisplayName, 1);
          // move video file place
          if (!placefilesKindStringList.IsNullOrEmpty())
          {
            // Re-points only the video links to the new place, so the pictures stay on the
            // original.
            foreach (var placefilesKindStringInfo in placefilesKindStringList.Where(item => string.Compare(item.MediaKindString, "Video", StringComparison.OrdinalIgnoreCase) == 0))
            {
              placefilesKindStringInfo.placeFile.FKPlace = newplace.PKPlace;
            }
          }

          placeInfo = new PlaceInfo(placeId, PlaceFilesType.PhotoVideo, newplace.PKPlace);
          placeInfos.Add(placeInfo);
          foreach (var smartAlbumTag in mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == 3)
            .Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == placeId).ToList())
          {
            smartAlbumTag.Subtype = (int)place.PlaceType;
            // Each matching smart album tag gets a twin for the new place, with subtype 1 and the
            // same album, type, name and state.
            SmartAlbumTag.CreateNewSmartAlbumTag(mediaLibrary.Entities, smartAlbumTag.FKSmartAlbum, newplace.PKPlace, smartAlbumTag.SmartAlbumTagType, smartAlbumTag.TagName, 1, (SmartAlbumTagState)(int)smartAlbumTag.TagState);
          }

          mediaLibrary.Save(true);
        },
        DispatcherPriority.Normal);
      // Next chunk queries the following place.
      activeSubTask = QueryPlace;
    }

    private void ProcessPlaceGroup()
    {
      LibraryAdapter.Invoke(
        mediaLibrary =>
        {
          // Only groups sorted by city or country are treated as place groups; their members are
          // stored in FaceGroupPerson, with the place key in FKPerson.
          var placeGroupList = mediaLibrary.Entities.FaceGroup.Where(placeGroup => (placeGroup.SortingMode == (int)FaceGroupSortingMode.City || placeGroup.SortingMode == (int)FaceGroupSortingMode.Country)).ToList();
          if (placeGroupList.IsNullOrEmpty())
          {
            mediaLibrary.Save(true);
            return;
          }

          foreach (var placeGroup in placeGroupList)
          {
            var groupId = placeGroup.PKGroup;
            var groupPlaceList = mediaLibrary.Entities.FaceGroupPerson.Where(groupPlace => groupPlace.FKGroup == groupId).ToList();
            // All is true for a group with no members, so an empty group becomes type 0. A member
            // with no PlaceInfo yields null, which fails both checks.
            if(groupPlaceList.All(groupPlace => placeInfos.FirstOrDefault(item => item.PKPlace == groupPlace.FKPerson)?.PlaceFilesType == PlaceFilesType.Photo))
            {
              placeGroup.GroupType = 0;
            }
            else if (groupPlaceList.All(groupPlace => placeInfos.FirstOrDefault(item => item.PKPlace == groupPlace.FKPerson)?.PlaceFilesType == PlaceFilesType.Video))
            {
              placeGroup.GroupType = 1;
            }
            else
            {
              // A mixed group gets a new type 1 group with the same name and sorting mode to hold
              // its video side.
              var newPlaceGroup = FaceGroup.CreateNewFaceGroup(mediaLibrary.Entities, placeGroup.GroupName, (FaceGroupSortingMode)placeGroup.SortingMode, 1);
              foreach (var groupPlace in groupPlaceList)
              {
                var placeInfo = placeInfos.FirstOrDefault(item => item.PKPlace == groupPlace.FKPerson);
                if (placeInfo != null)
                {
                  switch (placeInfo.PlaceFilesType)
                  {
                    case PlaceFilesType.Video:
                      // Video-only places leave the old group and join the new one.
                      groupPlace.FKGroup = newPlaceGroup.PKGroup;
                      break;
                    case PlaceFilesType.PhotoVideo:
                      // For a split place, the copy made in ProcessPlace joins the new group,
                      // while the original stays in the old one.
                      var psourceGroupPerson = FaceGroupPerson.CreateFaceGroupPerson(0,  newPlaceGroup.PKGroup, placeInfo.AddedPKPlace);
                      mediaLibrary.Entities.FaceGroupPerson.AddObject(psourceGroupPerson);
                      break;
                  }
                }
              }
            }
          }

          mediaLibrary.Save(true);
        },
        DispatcherPriority.Normal);
      // Ends the task, so ProcessChunk returns false.
      activeSubTask = null;
    }

    /// <summary>
    /// Disposes ressources.
    /// </summary>
    /// <param name="disposing"><code>true</code>, if managed ressources should be disposed; otherwise, <code>false</code>.</param>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      // Also releases the place enumerator if one is still open.
      if (itemEnumerator != null)
      {
        itemEnumerator.Dispose();
        itemEnumerator = null;
      }
    }
  }

  /// <summary>
  /// Result of classifying one place: its key, the kind of files it holds, and the key of any place
  /// created from it.
  /// </summary>
  public class PlaceInfo
  {
    public PlaceInfo(long placeKey, PlaceFilesType placeFilesType, long addedPKPlace)
    {
      PKPlace = placeKey;
      PlaceFilesType = placeFilesType;
      AddedPKPlace = addedPKPlace;
    }

    public long PKPlace { get; set; }

    public PlaceFilesType PlaceFilesType { get; set; }

    /// <summary>
    /// -1 when no place was created; otherwise the key of the video copy.
    /// </summary>
    public long AddedPKPlace { get; set; }
  }
}
