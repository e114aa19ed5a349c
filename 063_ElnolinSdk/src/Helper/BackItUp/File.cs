/*
 * File entry: MIME type, size, music tags, and URIs for the thumbnail, preview, download, upload
 * and view. FileManager reports it after upload, and ThumbnailManager reads its Thumbnail.
 */
using System;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class File : Entry
    {
        public string MimeType { get; set; }
        public long Size { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string Genre { get; set; }
        public int TrackNumber { get; set; }
        public Uri Thumbnail { get; set; }
        public Uri Preview { get; set; }
        public Uri Download { get; set; }
        public Uri Upload { get; set; }
        public Uri View { get; set; }
    }
}
