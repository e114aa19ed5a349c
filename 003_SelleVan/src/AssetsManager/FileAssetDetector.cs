using System;
using System.IO;
using System.Windows.Media.Imaging;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Makes the file asset of a media file: a picture is read here; a video or audio file is
    /// opened by the media engine, which must find a stream it can decode.
    /// </summary>
    internal static class FileAssetDetector
    {
        private static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".jfif" };
        private static readonly string[] AudioExtensions = { ".mp3", ".wav", ".wma", ".m4a", ".aac", ".flac", ".ogg" };

        private static bool HasExtension(string fullName, string[] extensions)
        {
            string extension = Path.GetExtension(fullName);
            foreach (string item in extensions)
            {
                if (string.Equals(item, extension, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Throws FileNotFoundException for a missing file, LackDecoderException for a video the
        /// engine can't decode and AssetNoAudioSupportException for such an audio file.
        /// </summary>
        public static FileAsset GetFileAsset(string fullName, AddAVInfo addInfo, ICallbackDialog callbackDialog, bool onUIThread)
        {
            if (!File.Exists(fullName))
            {
                throw new FileNotFoundException("The media file does not exist.", fullName);
            }
            if (HasExtension(fullName, PictureExtensions))
            {
                return GetPictureFile(fullName);
            }
            NeMF.INeMFSource source = new NeMF.NeMFSourceClass();
            try
            {
                source.OpenURL(fullName);
                if (HasExtension(fullName, AudioExtensions))
                {
                    if (source.HasAudioStreamNotSupported() != 0)
                    {
                        throw new AssetNoAudioSupportException(fullName);
                    }
                    AudioFile audio = new AudioFile(fullName);
                    audio.AudioStreamIndex = addInfo == null ? -1 : addInfo.AudioStreamId;
                    return audio;
                }
                NeMF.NeMFErrorCode check = source.VideoDecodeCheck(fullName);
                if (check != NeMF.NeMFErrorCode.NeMF_ErrorCode_OK)
                {
                    throw new LackDecoderException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", fullName, check));
                }
                return new VideoFile(fullName);
            }
            finally
            {
                source.Shutdown();
            }
        }

        /// <summary>
        /// The asset of the file by its extension alone (a picture is read for its size), or null
        /// for a missing file.
        /// </summary>
        public static FileAsset GetFileAssetSwiftly(string fullName)
        {
            if (string.IsNullOrEmpty(fullName) || !File.Exists(fullName))
            {
                return null;
            }
            if (HasExtension(fullName, PictureExtensions))
            {
                return GetPictureFile(fullName);
            }
            if (HasExtension(fullName, AudioExtensions))
            {
                return new AudioFile(fullName);
            }
            return new VideoFile(fullName);
        }

        private static PictureFile GetPictureFile(string fullName)
        {
            PictureFile picture = new PictureFile(fullName);
            using (FileStream stream = File.OpenRead(fullName))
            {
                BitmapDecoder decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                BitmapFrame frame = decoder.Frames[0];
                picture.ImageFormat = new ImageFormat(frame.PixelWidth, frame.PixelHeight, frame.Format.BitsPerPixel, null);
                string mime = decoder.CodecInfo == null ? null : decoder.CodecInfo.MimeTypes;
                if (!string.IsNullOrEmpty(mime))
                {
                    picture.MimeType = VMDMimeType.FromString(mime.Split(',')[0]);
                }
            }
            return picture;
        }
    }
}
