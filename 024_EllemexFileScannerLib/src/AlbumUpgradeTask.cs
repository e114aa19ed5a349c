using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.MediaHome;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmConfig;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Platform;
using MediaHome = Ellemex.Framework.MediaLibrary.MediaHome;

#if CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
#endif

namespace Ellemex.FileScannerLib
{
    public class AlbumUpgradeTask : ScanningTask
    {
        #region Construction / Destruction

        public AlbumUpgradeTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.Normal, libraryAdapter, null, null)
        {
            if (libraryAdapter == null)
            {
                throw new System.ArgumentNullException("libraryAdapter");
            }

            activeSubTask = QueryPlaylist;
        }

        #endregion

#if CODE_ANALYSIS
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
#endif
        protected override bool ProcessChunk()
        {
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (System.Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                activeSubTask = QueryPlaylist;
            }

            return activeSubTask != null;
        }

        #region Private Helpers

        private void QueryPlaylist()
        {
            LibraryAdapter.Invoke(mediaLibrary =>
            {
                if (allPlaylistsToProcess == null)
                {
                    List<Playlist> pls = mediaLibrary.Entities.Playlist.ToList();
                    allPlaylistsToProcess = pls.Where(playlist =>
                        playlist.PlaylistType == PlaylistType.AlbumPhotos ||
                        playlist.PlaylistType == PlaylistType.AlbumVideos)
                        .OrderBy(playlist => playlist.PKPlaylist)
                        .ToList();
                    nextItems = allPlaylistsToProcess.OfType<Playlist>().ToList();
                }
            }, DispatcherPriority.Normal);

            if (nextItems != null)
            {
                playlistToProcess = nextItems.Take(chunkSize).ToList();
                nextItems = (playlistToProcess.Count == chunkSize) ? nextItems.Skip(chunkSize).ToList() : null;
            }
            else
            {
                playlistToProcess = null;
            }

            if (playlistToProcess.IsNullOrEmpty())
            {
                activeSubTask = null;
            }
            else
            {
                if (playlistToProcess.Any())
                {
                    if (itemEnumerator != null)
                    {
                        itemEnumerator.Dispose();
                    }

                    itemEnumerator = playlistToProcess.GetEnumerator();
                    activeSubTask = ProcessPlaylist;
                }
                else
                {
                    activeSubTask = null;
                }
            }
        }

#if CODE_ANALYSIS
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
#endif
        protected virtual void ProcessPlaylist()
        {
			var playlist = itemEnumerator.Take(chunkSize).ElementAt(0);

            // NOTE: we call ProcessPlaylist only if playlistToProcess is not null.
            LibraryAdapter.Invoke(mediaLibrary =>
                {
                    long pkPlaylist = playlist.PKPlaylist;

                    var files = (from file in mediaLibrary.Entities.File
                                 from playlistFile in mediaLibrary.Entities.PlaylistFile
                                 where file.PKFile == playlistFile.FKFile && playlistFile.FKPlaylist == pkPlaylist
                                 select new { playlistFile, file }).ToList();

                    PlaylistType typeWithVideo = PlaylistType.AllPhotosAndVideos;
                    PlaylistType typeWithPictures = PlaylistType.AllPicturesandPhotosSlideShow;

                    if (playlist.PlaylistType == PlaylistType.AlbumVideos)
                    {
                        typeWithVideo = PlaylistType.VideosAndPhotosSlideShow;
                        typeWithPictures = PlaylistType.AllVideosandPicturesSlideShow;
                    }

                    if (files.Any(item => string.Compare(item.file.MediaKindString, MediaKind.Picture, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        if (!files.Any(item => string.Compare(item.file.MediaKindString, MediaKind.Video, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            playlist.SetType(typeWithVideo, false);
                            if (typeWithVideo == PlaylistType.AllPhotosAndVideos)
                            {
                                var tags = mediaLibrary.Entities.Tag.Where(tag => tag.TagName == playlist.Name && tag.TagType == (long)TagTypeValue.Tag).ToList();
                                foreach (var tag in tags)
                                {
                                    List<SmartAlbumTag> smartAlbumTags = mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == (long)SmartAlbumTagType.Tag).Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == tag.PKTag).ToList();
                                    tag.TagType = (long)TagTypeValue.NewVideoKeyWhileImport;
                                    foreach (SmartAlbumTag smartAlbumTag in smartAlbumTags)
                                    {
                                        smartAlbumTag.Subtype = tag.TagType;
                                    }
                                }
                            }

                            mediaLibrary.Save(true);
                            return;
                        }
                    }

                    if (!files.Any(item => string.Compare(item.file.MediaKindString, MediaKind.Picture, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        if (files.Any(item => string.Compare(item.file.MediaKindString, MediaKind.Video, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            playlist.SetType(typeWithPictures, false);
                            if (typeWithPictures == PlaylistType.AllPicturesandPhotosSlideShow)
                            {
                                var tags = mediaLibrary.Entities.Tag.Where(tag => tag.TagName == playlist.Name && tag.TagType == (long)TagTypeValue.Tag).ToList();
                                foreach (var tag in tags)
                                {
                                    List<SmartAlbumTag> smartAlbumTags = mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == (long)SmartAlbumTagType.Tag).Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == tag.PKTag).ToList();
                                    tag.TagType = (long)TagTypeValue.AlbumKeyWhileImport;
                                    foreach (SmartAlbumTag smartAlbumTag in smartAlbumTags)
                                    {
                                        smartAlbumTag.Subtype = tag.TagType;
                                    }
                                }
                            }

                            mediaLibrary.Save(true);
                            return;
                        }
                    }

                    Tag TagsToDelete = null;
                    if (typeWithVideo == PlaylistType.VideosAndPhotosSlideShow)
                    {
                        playlist.SetType(typeWithVideo, false);
                    }
                    else
                    {
                        TagsToDelete = mediaLibrary.Entities.Tag.Where(tag => tag.TagType == (long)TagTypeValue.Tag).Where(tag => tag.TagName == playlist.Name).ToList().FirstOrDefault();
                        playlist.SetType(typeWithVideo, true);
                    }

                    Playlist playlistToCheck = Playlist.CreateNewPlaylist(mediaLibrary.Entities, playlist.Name, typeWithPictures, AlbumSortingMode.ByAge);
                    if (!files.IsNullOrEmpty())
                    {
                        var imagesFiles = files.Where(item => string.Compare(item.file.MediaKindString, MediaKind.Picture, StringComparison.OrdinalIgnoreCase) == 0).OrderBy(@file => @file.playlistFile.Position);
                        int resetOrder = 1;
                        foreach (var item in imagesFiles)
                        {
                            item.playlistFile.Position = resetOrder;
                            resetOrder++;
                        }

                        if (typeWithVideo == PlaylistType.AllPhotosAndVideos)
                        {
                            List<string> tagTovideo = mediaLibrary.Entities.Tag.Where(tag => tag.TagName == playlist.Name && tag.TagType == (long)TagTypeValue.NewVideoKeyWhileImport).Select(tag => tag.TagName).ToList();
                            Tag.AddTagsToFiles(mediaLibrary, imagesFiles.Select(item => item.file), tagTovideo, TagTypeValue.NewVideoKeyWhileImport);
                        }

                        var videoFiles = files.Where(item => string.Compare(item.file.MediaKindString, MediaKind.Video, StringComparison.OrdinalIgnoreCase) == 0).OrderBy(@file => @file.playlistFile.Position);
                        resetOrder = 1;
                        foreach (var item in videoFiles)
                        {
                            item.playlistFile.FKPlaylist = playlistToCheck.PKPlaylist;
                            item.playlistFile.Position = resetOrder;
                            resetOrder++;
                        }

                        if (typeWithPictures == PlaylistType.AllPicturesandPhotosSlideShow)
                        {
                            List<string> tagTopic = mediaLibrary.Entities.Tag.Where(tag => tag.TagName == playlist.Name && tag.TagType == (long)TagTypeValue.AlbumKeyWhileImport).Select(tag => tag.TagName).ToList();
                            Tag.AddTagsToFiles(mediaLibrary, videoFiles.Select(item => item.file), tagTopic, TagTypeValue.AlbumKeyWhileImport);
                        }

                        if (TagsToDelete != null)
                        {
                            List<SmartAlbumTag> smartAlbumTags = mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == (long)SmartAlbumTagType.Tag).Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == -1 || smartAlbumTag.FKTagorPerson == TagsToDelete.PKTag).Where(smartAlbumTag => smartAlbumTag.TagName == TagsToDelete.TagName).ToList();
                            foreach (SmartAlbumTag smartAlbumTag in smartAlbumTags)
                            {
                                Tag tagforvideosubtype = mediaLibrary.Entities.Tag.Where(tag => tag.TagType == (long)TagTypeValue.NewVideoKeyWhileImport).Where(tag => tag.TagName == playlist.Name).ToList().FirstOrDefault();
                                Tag tagforalbumsubtype = mediaLibrary.Entities.Tag.Where(t => t.TagType == (long)TagTypeValue.AlbumKeyWhileImport).Where(tag => tag.TagName == playlist.Name).ToList().FirstOrDefault();
                                if (tagforvideosubtype == null || tagforalbumsubtype == null)
                                {
                                    continue;
                                }

                                smartAlbumTag.Subtype = (long)TagTypeValue.NewVideoKeyWhileImport;
                                smartAlbumTag.FKTagorPerson = tagforvideosubtype.PKTag;
                                SmartAlbumTag.CreateNewSmartAlbumTag(mediaLibrary.Entities, smartAlbumTag.FKSmartAlbum, tagforalbumsubtype.PKTag, smartAlbumTag.SmartAlbumTagType, smartAlbumTag.TagName, (long)TagTypeValue.AlbumKeyWhileImport, (SmartAlbumTagState)smartAlbumTag.TagState);
                            }
                        }
                    }
                    mediaLibrary.Save(true);
                }, DispatcherPriority.Normal);
            activeSubTask = QueryPlaylist;
        }

        #endregion

        #region Dispose Implementation

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (itemEnumerator != null)
            {
                itemEnumerator.Dispose();
                itemEnumerator = null;
            }
        }

        #endregion

        #region Private Data Members

        private Action activeSubTask;
        private List<Playlist> nextItems;
        private List<Playlist> allPlaylistsToProcess;
        private List<Playlist> playlistToProcess;
        private int chunkSize = 1;
        private IEnumerator<Playlist> itemEnumerator;

        #endregion
    }
}
