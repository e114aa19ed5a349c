/*
 * Builds media info for a disc-style source from its item tree. It starts at the source's first
 * child, or at the first angle when that child is a multi-angle title. From there it takes the
 * highest audio values across all audio streams and the video properties of the first
 * PttBdVideoStream. It also adds a thumbnail when the source is a PttBdMediaSource that has one.
 * It then derives the file name, folder, size and last write time from the source URI, swallowing
 * any exception in that step, and finally calls GetPropertyValues.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Resolution = Ellemex.Recode.CommonContracts.Resolution;
using Ellemex.Recode.Converters;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT.MediaSource;
using Ellemex.Recode.Utilities;

namespace Ellemex.Recode.MediaInfo
{
	public class MediaInfoBD : MediaInfo, IVideoMediaInfo
	{
		public MediaInfoBD(IMediaSource mediaSource)
			: base(mediaSource)
		{
			IItem child = MediaSource.FirstChild;
			if (child is IMultiAngleTitle)
				// Only Blu-ray/HD-DVD sources have multi-angle titles; iterate to first angle
				child = child.FirstChild;
			if (child != null)
			{
				// Each maximum is taken on its own, so the results can come from different
				// streams. For example, streams of 2 ch/48000/192000 and 6 ch/44100/640000 yield 6
				// channels, 48000 Hz and 640000. The codec value is threaded through AddAudioCodec
				// with its previous result.
				foreach (IAudioStream audioStream in child.ImmediateChildren().Where(a => a is IAudioStream).Select(a => (IAudioStream)a))
				{
					if (AudioChannels < audioStream.Channels)
						AudioChannels = audioStream.Channels;

					if (AudioSampleRate < audioStream.SampleRate)
						AudioSampleRate = audioStream.SampleRate;

					if (AudioBitRate < audioStream.BitRate)
						AudioBitRate = audioStream.BitRate;

					AudioCodec = audioStream.Format.AddAudioCodec(AudioCodec);
				}

				var bdMediaSource = mediaSource as PttBdMediaSource;
				if (bdMediaSource != null)
					if (bdMediaSource.Thumbnail != null)
						Thumbnail = BitmapUtils.BitmapToBitmapImage(bdMediaSource.Thumbnail);

				// Only a PttBdVideoStream counts here, and the first one wins. If there is none,
				// every video property keeps its default.
				IVideoStream videoStream = child.ImmediateChildren().Where(a => a is PttBdVideoStream).Select(a => a as IVideoStream).FirstOrDefault();
				if (videoStream != null)
				{
					Resolution = videoStream.VideoResolution;
					FrameRate = videoStream.FrameRate;
					AspectRatio = videoStream.AspectRatio;
					VideoCodec = (string)new CodecToStringConverter().Convert(videoStream.Codec, null, null, System.Globalization.CultureInfo.CurrentCulture);
					ScanType = videoStream.ScanType;
					VideoBitRate = videoStream.BitRate;
				}
			}

			try
			{
				// Unescaping turns percent-encoded characters such as %20 back into plain
				// characters before the Path helpers split the path.
				string path = Uri.UnescapeDataString(mediaSource.Uri.LocalPath);
				FileName = Path.GetFileName(path);
				FolderPath = Path.GetDirectoryName(path);

				// The path is treated as a directory, and its size comes from the Size extension
				// on DirectoryInfo.
				var dirInfo = new DirectoryInfo(path);
				FileSize = dirInfo.Size();
				LastModified = dirInfo.LastWriteTime;
			}
			catch (Exception)
			{
				//Nothing to Catch, that's normal
			}
			GetPropertyValues();
		}

		public double AspectRatio { get; protected set; }

		public Resolution Resolution { get; private set; }

		public double FrameRate { get; private set; }

		public string VideoCodec { get; protected set; }

		public BitmapImage Thumbnail { get; set; }

		public VideoScanType ScanType { get; protected set; }

		public BitrateMode VideoBitRateMode { get; protected set; }

		public int VideoBitRate { get; protected set; }

		public int VideoMaxBitRate { get; protected set; }
	}
}
