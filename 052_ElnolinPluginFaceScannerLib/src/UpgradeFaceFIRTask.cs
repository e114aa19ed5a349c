/*
 * Upgrades a media library's face data from the old Face, Person and FaceGroup tables to the
 * Face2, Person2 and FaceGroup2 tables. The work runs one chunk at a time through a state machine
 * held in activeSubTask. QueryImages loads eligible JPEG and HEIF images in pages of 64 and hands
 * each page to a multicore worker set. Its UpgradeFaceWorker instances run the shared face scanner
 * and raise FaceDetected, whose handler matches each detected face to an old face by overlap and
 * buffers the result in newFaces and processedResults. DetectFace waits for the workers to stop,
 * writes the buffered faces as Face2 rows and goes back to QueryImages, until no pages remain;
 * ProcessFaces then remaps matching-face links and ProcessPerson rebuilds people and group
 * memberships, also in pages of 64, after which the task ends and OnTaskCompleted sets the upgrade
 * flag in the configuration table.
 */
using Ellemex.Framework.Debug;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaHub.Sdk;
using Ellemex.MediaLibrary;
using Ellemex.MediaLibrary.Task.DataObjects;
using Ellemex.MediaLibrary.Task.DataObjects.OrmCompare;
using Ellemex.MediaLibrary.Task.EventArguments;
using Elnolin.Plugin.DeviceMediaSource;
using Elnolin.Sdk.Configurations;
using Elnolin.Sdk.LibraryWizard;
using Elnolin.Sdk.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using Elnolin.Sdk.Tool;

namespace Elnolin.Plugin.FaceScannerLib
{
    internal partial class UpgradeFaceFIRTask : DetectTaskBase
    {
        private const int FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = 0x400000;

        private Action activeSubTask;
        private MulticoreWorkerSet<Photo> multicoreWorkerSet;

        internal UpgradeFaceFIRTask(FaceDetector detector)
            : base(detector, TaskPriority.Low, TaskType.DetectFace)
        {
            // The sub-task sequence always starts with QueryImages.
            this.activeSubTask = QueryImages;

            this.StateChanged += this.self_StateChanged;

            // The worker set calls this factory with a subset of photos. Every worker it builds is
            // subscribed to DetectFaceWorker_FaceDetected, which is why QueryImages and Dispose
            // detach that handler from existing workers.
            this.multicoreWorkerSet = new MulticoreWorkerSet<Photo>(null, CommonSettings.Instance.IsMulticoreSupport, items =>
            {
                var detectFaceWorker = ((new UpgradeFaceWorker(items, this.StopCallback)));
                detectFaceWorker.FaceDetected += this.DetectFaceWorker_FaceDetected;
                return detectFaceWorker;
            });

        }

        /// <summary>
        /// Runs the current sub-task once and returns true while one is still set, so chunks keep
        /// coming until ProcessPerson clears it. An exception is traced and swallowed.
        /// activeSubTask is left as it was, so the step that threw runs again on the next chunk.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (this.activeSubTask != null)
                {
                    this.activeSubTask();
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            return this.activeSubTask != null;
        }


        /// <summary>
        /// Loads one page of up to 64 image files, turns those not listed in allFaceItems into
        /// Photo objects and starts the workers on them. When the pages are used up it switches to
        /// ProcessFaces instead.
        /// </summary>
        private void QueryImages()
        {
            var mediaKindString = MediaKind.Image.ToString();
            var photoList = new List<Photo>();
            int detectedImageCount = 0;
            TaskDispatcher.LibraryAdapter.Invoke((mediaLibrary) =>
            {
                // The full candidate list is queried only on the first call; later calls only page
                // through nextFiles. A file qualifies with non-empty Meta, the Image media kind, a
                // connected drive and one of four JPEG or HEIF MIME types.
                if (allFiles == null)
                {
                    allFiles = QueryFileByCondition(
                        mediaLibrary: mediaLibrary,
                        fileCondition: (file => !string.IsNullOrEmpty(file.FileEntity.Meta) &&
                                               file.FileEntity.MediaKindString == mediaKindString),
                        faceCondition: (file => file.DriveEntity.IsConnected &&
                                                (file.FileEntity.MimeType == "image/jpeg" ||
                                                 file.FileEntity.MimeType == "image/jpg" ||
                                                 file.FileEntity.MimeType == "image/heif" ||
                                                 file.FileEntity.MimeType == "image/x-jpeg")),
                        faceCountWhere: _ => true);
                    nextFiles = allFiles.ToList();
                }

                // Paging example: with 150 files the calls take 64, 64 and 22, and the third
                // leaves nextFiles null, so the fourth gets null here. With exactly 128, the third
                // call gets an empty page because nextFiles was an empty list, not null; the
                // workers start on nothing, and the fourth call gets null.
                processFile = nextFiles is not null ? nextFiles.Count > 64 ? nextFiles.Take(64).ToList() : nextFiles.ToList() : null;

                nextFiles = (processFile is not null && processFile.Count == 64) ? nextFiles.Skip(64).ToList() : null;

                if (processFile is not null)
                {
                    foreach (var item in processFile)
                    {
                        // Counts every file in the page, including skipped ones, and is reported
                        // below as the undetected count.
                        detectedImageCount++;

                        // The MediaHub id from the file's download tag is passed to the Photo.
                        // When FromMediaFileEntityMeta returns null, an empty tag is used.
                        var downloadTag = UserDownloadTagInfo.FromMediaFileEntityMeta(item.FileEntity.Meta)
                                          ?? new UserDownloadTagInfo();
                        // Files whose key already appears as FKFile in allFaceItems get no Photo
                        // and are not scanned.
                        Boolean hasFace = allFaceItems.Any(face =>
                                                               face.FKFile == item.FileEntity.PKFile);

                        if (!hasFace)
                        {
                            photoList.Add(mediaLibrary.CreatePhoto(item.FileEntity, item.FolderEntity, item.DriveEntity,
                                downloadTag.MediaHubId));
                        }
                    }
                }
            }, DispatcherPriority.Normal);

            ReportDetectInProgress(new DetectInProgressEventArgs { UndetectedFileCount = detectedImageCount });
            // A null page means every file has been handed out, so the next chunk moves on to
            // remapping faces without touching the workers.
            if (processFile is null)
            {
                activeSubTask = ProcessFaces;
                return;
            }

            // Handlers come off the current workers before Reset because the factory attaches the
            // handler again to every worker it builds.
            if (this.multicoreWorkerSet.Workers is { } workers)
            {
                foreach (var worker in workers.OfType<UpgradeFaceWorker>())
                {
                    worker.FaceDetected -= this.DetectFaceWorker_FaceDetected;
                }
            }

            // The worker set now processes this page; DetectFace polls until it is no longer
            // running.
            this.multicoreWorkerSet.Reset(photoList);
            this.activeSubTask = this.DetectFace;
        }

        /// <summary>
        /// Rewrites FKMatchingFace on Face2 rows from old Face keys to the matching Face2 keys, one
        /// page of 64 per call. After the last page it resets faces whose match could not be
        /// remapped, copies manual old faces across and switches to ProcessPerson.
        /// </summary>
        private void ProcessFaces()
        {
            TaskDispatcher.LibraryAdapter.Invoke((mediaLibrary) =>
            {
                var entities = mediaLibrary.Entities;
                {
                    if (allFaces == null)
                    {
                        // Join example: a Face2 whose FKMatchingFace is 17, an old Face key, meets
                        // the Face2 whose FKOldFace is 17 and PKFace is 42, so its FKMatchingFace
                        // becomes 42. Only non-manual faces with bit 1 of UpgradeState clear take
                        // part.
                        allFaces = entities.Face2.Where(face => (face.UpgradeState & 1) == 0 && face.IsManual == false).Join(entities.Face2, face => face.FKMatchingFace,
                                                               face2 => face2.FKOldFace, (face, face2) => new Face2ToMatchingFace
                                                               {
                                                                   FaceEntity = face,
                                                                   FKMatchingFace = face2.PKFace
                                                               }).ToList();
                        nextFaces = allFaces.OfType<Face2ToMatchingFace>().ToList();

                    }
                    // Same paging as in QueryImages: full pages of 64, then possibly an empty
                    // page, then null.
                    processFaces = nextFaces is not null ? nextFaces.Count > 64 ? nextFaces.Take(64).ToList() : nextFaces.ToList() : null;

                    nextFaces = (processFaces is not null && processFaces.Count == 64) ? nextFaces.Skip(64).ToList() : null;


                    // Null marks the end of the remap pages, so everything in this branch runs
                    // once per task.
                    if (processFaces is null)
                    {
                        processFaces = null;

                        #region 处理找不到匹配人脸的脸

                        // Faces still lacking bit 1 here were not handled by any page above, which
                        // set that bit on every face they handled; so their match link was not
                        // resolved by the join.
                        var noMatchingFaces = entities.Face2.Where(face => (face.UpgradeState & 1) == 0 && face.IsManual == false && face.FKMatchingFace != -1 && face.FKOldFace != null).ToList();
                        foreach (var face in noMatchingFaces)
                        {
                            // All faces of the same person are searched for chains of
                            // FKMatchingFace links that lead to this face.
                            var currentGroupList = entities.Face2.Where(face2 => face2.FKPerson == face.FKPerson).ToList();
                            var matchingFaces = new List<Face2>();
                            foreach (var face2 in currentGroupList)
                            {
                                var matchedFace = face2;
                                while (matchedFace != null)
                                {
                                    // Follows one step along the chain, skipping other unresolved
                                    // faces but allowing the current one. Example: with X matching
                                    // Y and Y matching the current face F, starting at X reaches Y
                                    // and then F, so X is collected; starting at Y also collects
                                    // Y. A link to a face outside the group ends the walk.
                                    var matchingFace = currentGroupList.FirstOrDefault(item => item.PKFace == matchedFace.FKMatchingFace && (!noMatchingFaces.Contains(item) || item == face));
                                    if (matchingFace == face)
                                    {
                                        // A starting face that is itself unresolved is not
                                        // collected here; it is reset in its own outer iteration.
                                        if (noMatchingFaces.Contains(face2))
                                        {
                                            break;
                                        }

                                        matchingFaces.Add(face2);
                                        break;
                                    }
                                    else if (matchingFace == null)
                                    {
                                        break;
                                    }

                                    matchedFace = matchingFace;
                                }
                            }

                            // The unresolved face and every face whose chain led to it lose their
                            // person, old-face link, state and matching link. These are the same
                            // cleared values used elsewhere in this task.
                            face.FKPerson = -1;
                            face.FKOldFace = null;
                            face.State = FaceState.None;
                            face.FKMatchingFace = -1;

                            // 创建一个新集合，其中包含 list 中的所有元素而没有重复项
                            matchingFaces.Distinct();

                            foreach (var matchFace in matchingFaces)
                            {
                                matchFace.FKPerson = -1;
                                matchFace.FKOldFace = null;
                                matchFace.State = FaceState.None;
                                matchFace.FKMatchingFace = -1;
                            }
                            // Changes are saved once per unresolved face.
                            mediaLibrary.Save();
                        }

                        #endregion


                        #region old手工识别保留做兼容

                        // Each manual face in the old Face table gets a copy of its thumbnail
                        // under the same Guid. It also gets a new Face2 row that carries over its
                        // fields, with FKOldFace pointing back at the old row.
                        var manualFaces = entities.Face.Where(face => face.IsManual == true).ToList();
                        foreach (var item in manualFaces)
                        {
                            using (var stream = OldFaceThumbnailProvider.OldInstance.GetThumbnailStream(item.Guid))
                            {
                                FaceThumbnailProvider.Instance.AddFaceStream(item.Guid, stream);
                            }

                            Face2 faceEntity = Ellemex.Framework.MediaLibrary.Face2.CreateNewFace(mediaLibrary.Entities,
                                item.FKFile, item.Guid, item.Location.ToString());
                            faceEntity.State = item.State;
                            faceEntity.IsManual = item.IsManual;
                            faceEntity.MatchingScore = item.MatchingScore;
                            faceEntity.FKOldFace = item.PKFace;
                            faceEntity.FKMatchingFace = item.FKMatchingFace;
                            faceEntity.FKPerson = item.FKPerson;
                        }

                        #endregion
                    }
                    else
                    {
                        // Setting bit 1 of UpgradeState marks the face as remapped, which keeps it
                        // out of the unresolved-face query above.
                        foreach (var face2ToMatchingFace in processFaces)
                        {
                            face2ToMatchingFace.FaceEntity.FKMatchingFace = face2ToMatchingFace.FKMatchingFace;
                            face2ToMatchingFace.FaceEntity.UpgradeState = face2ToMatchingFace.FaceEntity.UpgradeState |
                                                                          1;
                        }
                    }

                    mediaLibrary.Save();
                }
            }, DispatcherPriority.Normal);
            // While pages remain, activeSubTask stays ProcessFaces and the next chunk handles the
            // next page.
            if (processFaces is null)
            {
                activeSubTask = ProcessPerson;
                return;
            }
        }

        /// <summary>
        /// Creates a Person2 for each old Person whose key face has an upgraded Face2, moves that
        /// person's Face2 rows to it and recreates its group memberships in FaceGroup2 and
        /// FaceGroupPerson2. It works one page of 64 per call, and the null page ends the whole
        /// task.
        /// </summary>
        private void ProcessPerson()
        {
            TaskDispatcher.LibraryAdapter.Invoke((mediaLibrary) =>
            {
                var entities = mediaLibrary.Entities;
                {
                    if (allPerson == null)
                    {
                        // Each old Person is paired with the Face2 whose FKOldFace equals its
                        // FKKeyFace, and that Face2's PKFace becomes the new key face. Pairs whose
                        // Face2 already has bit 2 of UpgradeState are left out.
                        allPerson = entities.Person.Join(entities.Face2,
                            person => person.FKKeyFace,
                            face2 => face2.FKOldFace, (person, face2) => new { person, face2 }).Where(h => (h.face2.UpgradeState & 2) == 0).Select(h => new NewPersonInfo
                            {
                                PersonEntity = h.person,
                                FKKeyFace = h.face2.PKFace
                            }).ToList();

                        // 在有人物组时不会出现此类情况，为了保险，目前需要做特殊处理
                        if (!entities.Person2.Any())
                        {
                            // This runs only while Person2 is still empty. People with no such
                            // pair lose every Face2 assignment, using the same cleared values as
                            // above.
                            var persons = entities.Person.ToList();

                            this.missedPerson = persons.Where(item => !allPerson.Exists((p) => p.PersonEntity.PKPerson == item.PKPerson)).ToList();
                            foreach (var person in this.missedPerson)
                            {
                                foreach (var face2 in entities.Face2.Where(face2 => face2.FKPerson == person.PKPerson).ToList())
                                {
                                    face2.FKPerson = -1;
                                    face2.FKOldFace = null;
                                    face2.State = FaceState.None;
                                    face2.FKMatchingFace = -1;
                                }
                            }
                            mediaLibrary.Save();
                        }
                        nextPerson = allPerson.OfType<NewPersonInfo>().ToList();
                    }
                    processPerson = nextPerson is not null ? nextPerson.Count > 64 ? nextPerson.Take(64).ToList() : nextPerson.ToList() : null;
                    nextPerson = (processPerson is not null && processPerson.Count == 64) ? nextPerson.Skip(64).ToList() : null;
                    if (processPerson is null)
                    {
                        processPerson = null;
                    }
                    else
                    {
                        foreach (var item in processPerson)
                        {
                            // The new person is saved straight away, before its PKPerson is read
                            // below.
                            var newPerson = Ellemex.Framework.MediaLibrary.Person2.CreateNewPerson(mediaLibrary.Entities, item.PersonEntity.PersonName, item.FKKeyFace);
                            mediaLibrary.Save();
                            long oldPersonId = item.PersonEntity.PKPerson;
                            // 旧的人物分组
                            foreach (var face2 in entities.Face2.Where(face => face.FKPerson == oldPersonId).ToList())
                            {
                                // Every Face2 of the old person moves to the new one, but bit 2
                                // goes only on the key face, which is what the pairing query
                                // filters on.
                                face2.FKPerson = newPerson.PKPerson;
                                // 防止多人场景下，关键字段的face不是自己所在的组
                                if (face2.PKFace == item.FKKeyFace)
                                {
                                    face2.UpgradeState = face2.UpgradeState | 2;
                                }
                            }
                            // 导入其他分组的要单独处理
                            // 导入的library以前可能存在每个组都有这个人的情况，所以如果按照原始逻辑，不仅会分配大量的key face，还会导致这个人同时存在于好几个分组中
                            // 处理方案： 删除分组时判断还有没有这个人存在，如果没有则按照一般情况处理。如果有一个，则将Face也更新一下吧，处理下KeyFace，保证功能的正常使用
                            var groupPersonQuery = entities.FaceGroupPerson.Where(groupPerson => groupPerson.FKPerson == item.PersonEntity.PKPerson);
                            // Each group membership of the old person is recreated for the new
                            // person in the new tables.
                            if (groupPersonQuery is not null && groupPersonQuery.Count() > 0)
                            {
                                foreach (FaceGroupPerson faceGroupPerson in groupPersonQuery)
                                {
                                    var faceGroupQuery = entities.FaceGroup.Where(faceGroup => faceGroup.PKGroup == faceGroupPerson.FKGroup);
                                    if (faceGroupQuery is not null && faceGroupQuery.Count() > 0)
                                    {
                                        var group = faceGroupQuery.ToList().ElementAt(0);
                                        // Old groups are matched to existing FaceGroup2 rows by
                                        // name. A missing one is created with the old sorting mode
                                        // and group type.
                                        var newGroup = entities.FaceGroup2.ToList().FirstOrDefault((group1) => group1.GroupName == group.GroupName);
                                        if (newGroup == null)
                                        {
                                            newGroup = FaceGroup2.CreateNewFaceGroup(mediaLibrary.Entities, group.GroupName, group.FaceGroupSortingMode, group.GroupType);
                                        }
                                        FaceGroupPerson2 faceGroupPerson2 = FaceGroupPerson2.CreateFaceGroupPerson2(0, newGroup.PKGroup, newPerson.PKPerson);
                                        entities.FaceGroupPerson2.AddObject(faceGroupPerson2);
                                    }
                                }
                            }
                        }
                    }

                    mediaLibrary.Save();
                }
            }, DispatcherPriority.Normal);
            if (processPerson is null)
            {
                // Clearing activeSubTask makes ProcessChunk return false, which ends the task.
                activeSubTask = null;
                return;
            }
        }

        /// <summary>
        /// Holds worker results, added under a lock on this list. DetectFace drains it and flags
        /// their photos as face-detected.
        /// </summary>
        private readonly System.Collections.Generic.List<FaceDetectedEventArgs> processedResults = new System.Collections.Generic.List<FaceDetectedEventArgs>();
        /// <summary>
        /// Holds the detected faces of the current page until DetectFace writes them as Face2 rows.
        /// </summary>
        private readonly System.Collections.Generic.List<NewFaceInfo> newFaces = new System.Collections.Generic.List<NewFaceInfo>();
        /// <summary>
        /// Runs for every photo a worker finishes, including skipped ones whose DetectedFaces is
        /// null. Those get no face rows but still go into processedResults.
        /// </summary>
        private void DetectFaceWorker_FaceDetected(object sender, FaceDetectedEventArgs e)
        {
            var file = e.BasePhoto;
            var faces = e.DetectedFaces;
            if (faces != null)
            {
                TaskDispatcher.LibraryAdapter.Invoke((mediaLibrary) =>
                {
                    foreach (var face in faces)
                    {
                        // A detected face inherits an old face's data only if it covers more than
                        // 80% of that old face's rectangle. Since maxRatio starts at the
                        // threshold, only strictly larger overlaps count, and the largest one is
                        // kept.
                        const double threshold = 0.8;
                        FaceLocation faceLocation = face.Location;
                        Ellemex.Framework.MediaLibrary.Face maxIntersectArea = null;
                        double maxRatio = threshold;
                        // 每一张脸计算是否已经存在，并且历史已经识别过
                        foreach (var oldFaceItem in file.FaceEntity)
                        {
                            FaceLocation oldFaceLocation = FaceLocation.Parse(oldFaceItem.Location);
                            double ratio = this.IntersectArea(oldFaceLocation, faceLocation);
                            if (ratio > maxRatio)
                            {
                                maxRatio = ratio;
                                maxIntersectArea = oldFaceItem;
                            }
                        }

                        // 与历史
                        var newFaceInfo = new NewFaceInfo();

                        // 新file的照片Info
                        newFaceInfo.FKFile = file.PhotoKey;

                        // 新的实体识别出来的Guid
                        newFaceInfo.Guid = face.Guid;

                        // 新的实体识别出来的location
                        newFaceInfo.Location = face.Location.ToString();

                        if (maxRatio > threshold && maxIntersectArea != null)
                        {
                            // face.state
                            newFaceInfo.State = maxIntersectArea.State;
                            // face.IsManual
                            newFaceInfo.IsManual = maxIntersectArea.IsManual;
                            // face.MatchingScore
                            newFaceInfo.MatchingScore = maxIntersectArea.MatchingScore;
                            // Scores from 0.6 up to but not including 0.7 are raised to 0.7: 0.65
                            // becomes 0.7, while 0.59 and 0.72 stay as they are.
                            if (newFaceInfo.MatchingScore >= 0.6 && newFaceInfo.MatchingScore < 0.7)
                            {
                                newFaceInfo.MatchingScore = 0.7;
                            }
                            // face.FKOldFace
                            newFaceInfo.FKOldFace = maxIntersectArea.PKFace;
                            // face.FKMatchingFace
                            newFaceInfo.FKMatchingFace = maxIntersectArea.FKMatchingFace;
                            // face.FKPerson
                            newFaceInfo.FKPerson = maxIntersectArea.FKPerson;
                            // 标记为历史老照片
                            newFaceInfo.IsNew = false;
                        }
                        else
                        {
                            // Without a large enough overlap the face counts as new and keeps only
                            // its file, Guid and location.
                            newFaceInfo.IsManual = false;
                            newFaceInfo.IsNew = true;
                        }
                        newFaces.Add(newFaceInfo);
                    }
                }, DispatcherPriority.Normal);
            }
            // The worker's event goes through DetectFacePostProcess and its result is reported;
            // that result, not e, is what gets queued below.
            FaceDetectedEventArgs faceDetectedEventArgs = new DetectFacePostProcess(e, StopCallback).Result;
            ReportFaceDetecting(faceDetectedEventArgs);

            // If the task is being stopped, the photo is marked canceled before it is queued.
            if (StopCallback())
            {
                faceDetectedEventArgs.BasePhoto.IsCanceled = true;
            }

            // DetectFace reads and clears the same list under the same lock.
            lock (processedResults)
            {
                processedResults.Add(faceDetectedEventArgs);
            }
        }
        // 计算两个矩形在旧矩形中的相交区域百分比
        private double IntersectArea(FaceLocation oldLocation, FaceLocation newLocation)
        {
            // Returns the overlap area divided by the old rectangle's area. Example: old
            // (0,0,100,100) and new (10,10,100,100) overlap by 90 by 90, so 8100/10000 = 0.81;
            // moving the new one to (20,0) gives 0.8, which does not pass the 0.8 threshold.
            double left = Math.Max(oldLocation.X, newLocation.X);
            double top = Math.Max(oldLocation.Y, newLocation.Y);
            double right = Math.Min(oldLocation.X + oldLocation.Width, newLocation.X + newLocation.Width);
            double bottom = Math.Min(oldLocation.Y + oldLocation.Height, newLocation.Y + newLocation.Height);

            // Rectangles that only touch or do not meet give 0.
            if (left < right && top < bottom)
            {
                return (right - left) * (bottom - top) * 1.0 / (oldLocation.Width * oldLocation.Height);
            }

            return 0;
        }

        /// <summary>
        /// Polls the worker set; once it stops, writes all buffered faces of the page as Face2
        /// rows, flags every processed photo as face-detected, saves and returns to QueryImages for
        /// the next page. While the workers still run it sleeps 1 ms and leaves activeSubTask
        /// unchanged, so ProcessChunk calls it again.
        /// </summary>
        private void DetectFace()
        {
            if (!this.multicoreWorkerSet.IsRunning)
            {
                var faces = newFaces.OrderBy(face => face.FKOldFace);
                TaskDispatcher.LibraryAdapter.Invoke((mediaLibrary) =>
                {
                    foreach (var newFaceInfo in faces)
                    {
                        var faceEntity = Ellemex.Framework.MediaLibrary.Face2.CreateNewFace(mediaLibrary.Entities,
                            newFaceInfo.FKFile, newFaceInfo.Guid, newFaceInfo.Location.ToString());
                        // A matched face carries over state, manual flag, score, links and person,
                        // with the score again raised to 0.7 inside 0.6 to 0.7. A new face only
                        // gets IsManual false.
                        if (!newFaceInfo.IsNew)
                        {
                            faceEntity.State = newFaceInfo.State;
                            faceEntity.IsManual = newFaceInfo.IsManual;
                            faceEntity.MatchingScore = newFaceInfo.MatchingScore;
                            if (faceEntity.MatchingScore >= 0.6 && faceEntity.MatchingScore < 0.7)
                            {
                                faceEntity.MatchingScore = 0.7;
                            }
                            faceEntity.FKOldFace = newFaceInfo.FKOldFace;
                            faceEntity.FKMatchingFace = newFaceInfo.FKMatchingFace;
                            faceEntity.FKPerson = newFaceInfo.FKPerson;
                        }
                        else
                        {
                            faceEntity.IsManual = false;
                        }
                    }

                    lock (processedResults)
                    {
                        foreach (var result in processedResults)
                        {
                            // Photos are flagged even when no face was found or the photo was
                            // skipped.
                            result.BasePhoto.PhotoEntity.State |= FileStates.FaceDetected;
                            result.BasePhoto.PhotoEntity.IsFaceDetected = true;
                        }

                        processedResults.Clear();
                    }

                    mediaLibrary.Save();

                }, DispatcherPriority.Normal);

                // newFaces is cleared only after the library call that saved it has returned.
                newFaces.Clear();


                activeSubTask = QueryImages;
            }
            else
            {
                Thread.Sleep(1);
            }
        }

        protected override void OnDetectCanceled(IEnumerable<long> canceledPhotoKeys)
        {
            // Any canceled detection aborts the whole task, whatever photo keys are given.
            this.Abort();
        }

        /// <summary>
        /// Forwards task suspend and resume to the worker set. The field is read once into a local
        /// because Dispose can swap it to null.
        /// </summary>
        private void self_StateChanged(object sender, Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs e)
        {
            var set = this.multicoreWorkerSet;
            if (set != null)
            {
                if (e.TaskState == TaskSate.Resumed)
                {
                    set.Resume();
                }
                else if (e.TaskState == TaskSate.Suspended)
                {
                    set.Suspend();
                }
            }
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            // Only a run that was not aborted sets the upgrade flag, and nothing is written if the
            // configuration row is missing.
            if (!this.IsAborted)
            {
                MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                {
                    Configuration reminderDialogConfiguration = mediaLibrary.Entities.Configuration.Where(item => item.Key == "LibraryUpgrade.FaceFIRUpgradeConfig.Bool").FirstOrDefault();
                    if (reminderDialogConfiguration != null)
                    {
                        reminderDialogConfiguration.Value = "true";
                        mediaLibrary.Save();
                    }
                }, DispatcherPriority.Normal);
            }
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {


                this.StateChanged -= this.self_StateChanged;

                // Interlocked.Exchange takes the set and nulls the field in one step, so only one
                // caller gets the set to dispose, and later calls to self_StateChanged see null.
                var set = Interlocked.Exchange(ref this.multicoreWorkerSet, null);
                if (set != null)
                {
                    if (set.Workers is { } workers)
                    {
                        foreach (var worker in workers.OfType<UpgradeFaceWorker>())
                        {
                            worker.FaceDetected -= this.DetectFaceWorker_FaceDetected;
                        }
                    }

                    set.Dispose();
                }
            }
        }

        // 加载需要转换的file - Face，为了减少内存暂时用分页模式。搞定其中每一批file的转换后，就转下一批。
        List<FaceInfo> allFiles = null;
        /// <summary>
        /// Holds the remaining file pages and becomes null once the last page has been taken.
        /// </summary>
        List<FaceInfo> nextFiles = null;
        /// <summary>
        /// Holds the current page of files, or null when none remain.
        /// </summary>
        List<FaceInfo> processFile = null;


        /// <summary>
        /// Starts empty; QueryImages skips files whose key appears here.
        /// </summary>
        IList<Ellemex.Framework.MediaLibrary.Face> allFaceItems = new List<Ellemex.Framework.MediaLibrary.Face>();
        #region Faces

        // 加载新识别的人脸实体
        List<Face2ToMatchingFace> allFaces = null;
        /// <summary>
        /// Holds the remaining remap pages; processFaces holds the current page, or null when done.
        /// </summary>
        List<Face2ToMatchingFace> nextFaces = null;
        List<Face2ToMatchingFace> processFaces = null;

        #endregion

        #region Person
        // 读取全部老人脸3人搞定
        // Person所在的组可以再算出来
        // person – face 是否滴血认证过，分组类型没区分，按照组进行匹配， 有一个不是就需要重新筛
        List<NewPersonInfo> allPerson = null;
        /// <summary>
        /// Holds the remaining person pages; processPerson holds the current page, or null when
        /// done.
        /// </summary>
        List<NewPersonInfo> nextPerson = null;
        List<NewPersonInfo> processPerson = null;
        /// <summary>
        /// Holds old people with no matching key face and is filled only when Person2 is empty.
        /// </summary>
        List<Ellemex.Framework.MediaLibrary.Person> missedPerson = new List<Ellemex.Framework.MediaLibrary.Person>();
        #endregion

        #region Person2
        private Boolean processPersonFilter(Ellemex.Framework.MediaLibrary.Person item)
        {

            return !allPerson.Exists((p) => p.PersonEntity.PKPerson == item.PKPerson);
        }
        #endregion

        /// <summary>
        /// Scans its own copy of a photo subset, one photo per Process call, with the shared
        /// FaceScanner implementor, and forwards each result through FaceDetected.
        /// </summary>
        private class UpgradeFaceWorker : MulticoreWorkerBase
        {
            private List<Photo> photoList;
            private IEnumerator<Photo> enumerator;

            public event EventHandler<FaceDetectedEventArgs> FaceDetected;

            public UpgradeFaceWorker(IEnumerable<Photo> photos, Func<bool> stopCallback)
                : base(stopCallback)
            {
                if (photos == null)
                {
                    throw new ArgumentNullException(nameof(photos));
                }

                // The photos are copied into a list so the enumerator and the event filter work on
                // the same fixed set.
                this.photoList = photos.ToList();
                this.enumerator = this.photoList.GetEnumerator();
            }

            private void FaceRecognitionImpl_FaceDetected(object sender, FaceDetectedEventArgs e)
            {
                // Every worker subscribes to the same implementor, so events for photos outside
                // this worker's list are dropped. A stop request or an earlier cancel marks the
                // photo canceled before it is forwarded.
                var photo = this.photoList.Where(item => item.PhotoKey == e.BasePhoto.PhotoKey).FirstOrDefault();
                if (photo == null)
                {
                    return;
                }

                e.BasePhoto.IsCanceled = this.StopCallback() || photo.IsCanceled;
                this.FaceDetected?.Invoke(this, e);
            }

            protected override bool Process()
            {
                // Returning false stops the worker, either because no implementor is available or
                // because the enumeration is finished.
                var implementor = FaceScanner.Instance.Implementor;
                if (implementor == null)
                {
                    return false;
                }

                if (!this.enumerator.MoveNext())
                {
                    return false;
                }

                var photo = this.enumerator.Current;
                // A null entry is skipped without ending the worker.
                if (photo == null)
                {
                    return true;
                }

                if (!photo.IsCanceled)
                {
                    var photoPath = photo.PhotoPath;
                    var modificationTime = photo.ModificationTime;
                    // The photo is scanned only if its path is set, the file exists and it has a
                    // modification time. Otherwise it is marked canceled and reported with null
                    // faces, so the task still records it.
                    if (!string.IsNullOrEmpty(photoPath) && System.IO.File.Exists(photoPath) && modificationTime != DateTime.MinValue)
                    {
                        try
                        {
                            // The handler is attached only for this call and removed in finally,
                            // so an exception cannot leave it subscribed.
                            implementor.FaceDetected += this.FaceRecognitionImpl_FaceDetected;
                            implementor.FindFacesFromPhotos(photo, this.StopCallback);
                        }
                        finally
                        {
                            implementor.FaceDetected -= this.FaceRecognitionImpl_FaceDetected;
                        }
                    }
                    else
                    {
                        photo.IsCanceled = true;
                        this.FaceRecognitionImpl_FaceDetected(null, new FaceDetectedEventArgs { DetectedFaces = null, BasePhoto = photo });
                    }
                }

                return true;
            }

            protected override void OnCompleted()
            {
                base.OnCompleted();
                // The enumerator is released when the worker completes.
                if (this.enumerator != null)
                {
                    this.enumerator.Dispose();
                    this.enumerator = null;
                }
            }
        }
    }
}
