/*
 * Supplies Windows Media Player playlists to the external playlist framework as a composable
 * export. WatchedFolders lists the folders to watch, each paired with the *.wpl pattern. These are
 * the existing folders of every Music-type shell library, or else the My Music folder when
 * libraries are unsupported. The get-playlists task receives a Windows Media Player object that is
 * created lazily on first use, while the import task is created without one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Toolkit;
using WMPLib;
using Environment = System.Environment;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
    /// <summary>
    /// Exported under its own type for MEF composition.
    /// </summary>
    [Export]
    public class WMPPlaylistProvider : ExternalPlaylistProvider
    {
        #region properties

        private WindowsMediaPlayer mediaPlayer;

        /// <summary>
        /// On an IO or COM failure the error is traced and null is returned; the field stays null,
        /// so the next read tries creation again. Other exceptions propagate.
        /// </summary>
        public WindowsMediaPlayer MediaPlayer
        {
            get
            {
                if (this.mediaPlayer == null)
                {
                    try
                    {
                        this.mediaPlayer = new WindowsMediaPlayer();
                    }
                    catch (Exception exception)
                    {
                        if (exception.IsIORelatedException() || exception.IsComException())
                        {
                            Trace.TraceError(exception.Message);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                return this.mediaPlayer;
            }
        }

        /// <summary>
        /// An iterator, so the libraries are re-read each time the sequence is enumerated; each
        /// pair is a folder path and the file pattern to watch in it.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, string>> WatchedFolders
        {
            get
            {
                if (WindowsLibraryHelper.AreLibrariesSupported)
                {
                    foreach (var item in WindowsLibraryHelper.ShellLibraries)
                    {
                        ShellLibrary library = item;
                        // If reading LibraryType fails with one of the caught exceptions, this
                        // default stays, and the library is skipped unless that default equals
                        // Music.
                        var libraryType = default(LibraryFolderType);
                        try
                        {
                            libraryType = library.LibraryType;
                        }
                        catch (Exception exception)
                        {
                            if (exception is ArgumentOutOfRangeException || exception.IsComException())
                            {
                                Trace.TraceError(exception.Message);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        if (libraryType != LibraryFolderType.Music)
                        {
                            continue;
                        }

                        foreach (var libraryFolder in library)
                        {
                            var shellFolder = libraryFolder;
                            // A library can list a folder whose path no longer exists, so only
                            // existing paths are yielded.
                            if (Directory.Exists(shellFolder.Path))
                            {
                                yield return
                                    new KeyValuePair<string, string>(shellFolder.Path, "*.wpl");
                            }
                        }
                    }
                }
                else
                {
                    string location = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                    if (Directory.Exists(location))
                    {
                        yield return
                            new KeyValuePair<string, string>(location, "*.wpl");
                    }
                }
            }
        }

        public override ExternalPlaylistCategory Category
        {
            get { return ExternalPlaylistCategory.WMP; }
        }

        #endregion

        protected override GetExternalPlaylistsTask CreateGetPlaylistsTask()
        {
            // The player passed here is null if its creation failed.
            return new GetWMPPlaylistsTask(this.MediaPlayer);
        }

        protected override ImportExternalPlaylistTask CreateImportPlaylistTask()
        {
            return new ImportWMPPlaylistTask();
        }
    }
}
