/*
 * A playlist item view model that keeps the source item's Uri, shows its Title or FileName as
 * text, and holds a file-name editing flag.
 */
using System;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public class AlbumItemViewModel : PlaylistItemViewModel
    {
        private Uri uri;
        private bool isEditingFileName;

        internal AlbumItemViewModel() : base()
        {
        }

        internal AlbumItemViewModel(PlaylistFile playlistFile, LibraryItemViewModel source)
            : base(playlistFile, source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // The Uri is copied once from the source, after the null check.
            uri = source.Uri;
        }

        public Uri Uri
        {
            get { return uri; }
            set
            {
                if (uri != value)
                {
                    uri = value;
                }
            }
        }

        public override string ToString()
        {
            // An empty Title counts as missing, so "" falls back to FileName.
            if (!String.IsNullOrEmpty(Title))
            {
                return Title;
            }
            return FileName;
        }

        public bool IsEditingFileName
        {
            get { return isEditingFileName; }
            // Only false is stored; assigning true leaves the flag unchanged.
            set
            {
                if (value == false)
                {
                    isEditingFileName = value;
                }
            }
        }
    }
}
