/*
 * Edits one CD's metadata and turns the result into a disc record for the Gracenote-based metadata
 * library. EditMetadata first builds a working copy of the given CDMetadataViewModel and shows the
 * edit dialog modally. Tracks, AcceptCommand and ChangeAlbumArtCommand all read or write
 * CDMetadata, so they rely on EditMetadata having run first. ChangeAlbumArtCommand replaces the
 * cover in the working copy with a resized JPEG. AcceptCommand writes the album, track and cover
 * values into an NDisc and publishes it through the static MetadataGot event, together with the
 * disc's TOC.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using Elnolin.Helper;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using Elnolin.Dialogs;
using Elnolin.Sdk.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GracenoteLib;
using Ellemex.Framework.Toolkit;
using Elnolin.Resources;
using ImageProcessLib;
using Forms = System.Windows.Forms;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel(ContractName)]
    internal class CDInformationViewModel : ViewModelBase, IDisposable
    {
        public const string ContractName = "Music.CDInformationViewModel";

        /// <summary>
        /// Static, so every subscriber hears accepts from all instances; AcceptCommand is the only
        /// place shown that raises it.
        /// </summary>
        public static event EventHandler<MetadataGotEventArgs> MetadataGot;

        public CDInformationViewModel()
        {
        }

        public CDMetadataViewModel CDMetadata { get; set; }

        /// <summary>
        /// Each call asks for the default view of whatever Tracks collection CDMetadata holds at
        /// that moment, so it follows the new collection that EditMetadata creates.
        /// </summary>
        public ICollectionView Tracks
        {
            get
            {
                return CollectionViewSource.GetDefaultView(CDMetadata.Tracks);
            }
        }

        public bool IsSubmitToGracenote { get; set; }

        /// <summary>
        /// Each get returns a new command instance. It always reports executable and does its work
        /// in the execute callback.
        /// </summary>
        public ICommand AcceptCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = delegate
                    {
                        return true;
                    },
                    ExecuteCallback = delegate
                    {
                        // Reusing the existing DiscInfo keeps whatever fields the form does not
                        // edit. EditMetadata copies that reference, so the caller's own metadata
                        // sees these changes too.
                        NDisc currentDisc = CDMetadata.DiscInfo;
                        if ((object)currentDisc == null)
                        {
                            currentDisc = GracenoteMetadataProvider.Instance.NewDisc();
                        }
                        currentDisc.Album = CDMetadata.AlbumName;
                        currentDisc.Artist = CDMetadata.Artist;

                        // The genre list is replaced by a list holding only the single edited
                        // genre, so any other genres on the disc are dropped.
                        NListBSTR genre = new NListBSTRClass();
                        genre.Add(CDMetadata.Genre);
                        currentDisc.Genre = genre;
                        // The year is narrowed to short to fit the NDisc field.
                        currentDisc.Year = (short)CDMetadata.ProductionYear;

                        currentDisc.IsCompilation = CDMetadata.IsCompilation;
                        currentDisc.Cover = CDMetadata.CDCoverStream;
                        currentDisc.CoverMime = CDMetadata.CDCoverMime;
                        currentDisc.IsCoverFromGracenote = CDMetadata.IsCoverFromGracenote;
                        // A disc with no track list gets an empty one here, so the loop below can
                        // always index into it and append to it.
                        if (currentDisc.Tracks == null)
                        {
                            currentDisc.Tracks = new NListUnknownClass();
                        }
                        NListUnknown currentTrackList = currentDisc.Tracks as NListUnknown;

                        // Tracks are matched by position. Existing NTrack entries keep their
                        // object and get number, title and artist overwritten; the rest are
                        // created and appended. For example, a disc with 10 tracks and 12 edited
                        // tracks updates indexes 0 to 9 and appends 2 new tracks. A disc with 12
                        // tracks and 10 edited ones keeps its last 2 tracks unchanged. An entry at
                        // index i that is not an NTrack leads to a new track being appended at the
                        // end.
                        for (int i = 0; i < CDMetadata.Tracks.Count; i++)
                        {
                            NTrack track;

                            if ((long)currentTrackList.Count > i)
                            {
                                track = currentTrackList[(uint)i] as NTrack;
                                if (track != null)
                                {
                                    track.TrackNumber = (short)(CDMetadata.Tracks[i] as CDTrackMediaItem).TrackNumber;
                                    track.Title = (CDMetadata.Tracks[i] as CDTrackMediaItem).Title;
                                    track.Artist = (CDMetadata.Tracks[i] as CDTrackMediaItem).Artist;
                                    continue;
                                }
                            }

                            track = GracenoteMetadataProvider.Instance.NewTrack();
                            track.TrackNumber = (short)(CDMetadata.Tracks[i] as CDTrackMediaItem).TrackNumber;
                            track.Title = (CDMetadata.Tracks[i] as CDTrackMediaItem).Title;
                            track.Artist = (CDMetadata.Tracks[i] as CDTrackMediaItem).Artist;
                            currentTrackList.Add(track);
                        }

                        // The event is raised only when someone has subscribed. The single disc is
                        // wrapped in a list because the event args carry a list of discs.
                        if (MetadataGot != null)
                        {
                            IList<NDisc> list = new List<NDisc>();
                            list.Add(currentDisc);
                            MetadataGot(this, new CDGotEventArgs(list) { TOC = CDMetadata.TOC });
                        }

                    }
                };
            }
        }

        /// <summary>
        /// Static and does nothing when executed.
        /// </summary>
        public static ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = delegate
                    {
                        return true;
                    },
                    ExecuteCallback = delegate
                    {
                    }
                };
            }
        }

        public ICommand ChangeAlbumArtCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = delegate
                    {
                        return true;
                    },
                    ExecuteCallback = delegate
                    {
                        // The filter limits the dialog to common raster image types. A file that
                        // vanishes after it is chosen is skipped silently by the Exists check.
                        Forms.OpenFileDialog dialog = new Forms.OpenFileDialog { Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
                        if (dialog.ShowDialog() == Forms.DialogResult.OK)
                        {
                            string fileName = dialog.FileName;
                            if (System.IO.File.Exists(fileName))
                            {
                                try
                                {
                                    Stream imgStream = null;
                                    // The picked image is resized toward a 300 by 300 size before
                                    // it is stored.
                                    Size imgSize = new Size();
                                    imgSize.Height = 300;
                                    imgSize.Width = 300;
                                    using (ImageManager ci = new ImageManager(fileName))
                                    {
                                        var resizeSettings = new ResizeOperation(true, imgSize);
                                        ci.Apply(resizeSettings);
                                        // The image is exported as JPEG and rewound so it can be
                                        // read from the start.
                                        imgStream = ci.Export(ImageProcess_ImageFormat.IPFORMAT_JPEG);
                                        imgStream.Seek(0, SeekOrigin.Begin);
                                    }
                                    // Both streams are rewound after CopyTo because the copy
                                    // leaves them at their ends. imgStream then feeds the
                                    // displayed BitmapFrame and coverStream becomes the stored
                                    // cover.
                                    MemoryStream coverStream = new MemoryStream();
                                    imgStream.CopyTo(coverStream);
                                    imgStream.Seek(0, SeekOrigin.Begin);
                                    coverStream.Seek(0, SeekOrigin.Begin);
                                    CDMetadata.CDCover = BitmapFrame.Create(imgStream);
                                    // The stored stream is a separate copy of the resized JPEG,
                                    // matching the image/jpeg MIME type.
                                    CDMetadata.CDCoverStream = new StreamAdapter(coverStream);
                                    CDMetadata.CDCoverMime = "image/jpeg";
                                    // Marks the cover as chosen by the user, and AcceptCommand
                                    // passes this flag on to the disc.
                                    CDMetadata.IsCoverFromGracenote = false;
                                }
                                catch (Exception ex)
                                {
                                    // Unreadable or unsupported images show the corrupt-cover
                                    // message. Any other exception is only traced, and in every
                                    // error case the previous cover stays in place.
                                    if (ex.IsIORelatedException() || ex is NotSupportedException || ex is FileFormatException)
                                    {
                                        UXMessageBox.Show(Resources.Strings.IDS_ALBUM_COVDER_CORRUPT, Sdk.Resources.Strings.IDS_APP_TITLE);
                                    }
                                    else
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }
                        }

                    }
                };
            }
        }

        /// <summary>
        /// Scalar fields and the DiscInfo and cover references are copied as they are. Each track
        /// is rebuilt through the CDTrackMediaItem copy constructor into a new collection, so
        /// adding or removing tracks during editing does not change the caller's Tracks collection.
        /// ShowDialog blocks until the dialog closes, and its owner is the application's active
        /// window.
        /// </summary>
        public void EditMetadata(CDMetadataViewModel metadata)
        {
            CDMetadata = new CDMetadataViewModel();
            CDMetadata.TOC = metadata.TOC;
            CDMetadata.DiscInfo = metadata.DiscInfo;
            CDMetadata.Artist = metadata.Artist;
            CDMetadata.AlbumName = metadata.AlbumName;
            CDMetadata.CDCover = metadata.CDCover;
            CDMetadata.CDCoverStream = metadata.CDCoverStream;
            CDMetadata.CDCoverMime = metadata.CDCoverMime;
            CDMetadata.IsCoverFromGracenote = metadata.IsCoverFromGracenote;
            CDMetadata.Genre = metadata.Genre;
            CDMetadata.ProductionYear = metadata.ProductionYear;
            CDMetadata.IsCompilation = metadata.IsCompilation;
            CDMetadata.IsArtistOfTracksTheSameWithAlbum = metadata.IsArtistOfTracksTheSameWithAlbum;
            CDMetadata.Tracks = new ObservableCollection<CDTrackMediaItem>();
            foreach (CDTrackMediaItem track in metadata.Tracks)
            {
                CDTrackMediaItem mediaItem = new CDTrackMediaItem(track);
                CDMetadata.Tracks.Add(mediaItem);
            }
            Window dialog = new EditCDInformationDialog();
            dialog.Owner = Application.Current.FindActiveWindow();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Has nothing to release here. It exists so derived classes can override it within the
        /// standard dispose pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Calls Dispose(true) and then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
