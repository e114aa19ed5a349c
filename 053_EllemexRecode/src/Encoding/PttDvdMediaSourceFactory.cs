/*
 * PttDvdMediaSourceFactory builds PttDvdMediaSource objects. Create opens a DVD from a path.
 * CreateFromJob rebuilds a source out of process from a saved job. CreateFromVideoDvd creates the
 * transcoder for the requested type, points its DVD source at the opened disc or the path, and
 * builds the tree. It also derives a display name when the source is still called "DVD".
 */
using System;
using System.IO;
using NMTTranscoderLib;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Encoding
{
	public static class PttDvdMediaSourceFactory
	{
		/// <summary>
		/// This returns null if creating or opening the DVD, or building the source, throws.
		/// </summary>
		public static PttDvdMediaSource Create(string sourcePath, PttDvdMediaSourceType type)
		{
			PttDvdMediaSource src = null;

			try
			{
				var dvd = (NMTVideoDvd)new NMTVideoDvdClass();
				if (dvd != null)
				{
					dvd.OpenVideoDvd(sourcePath);

					src = PttDvdMediaSourceFactory.CreateFromVideoDvd(dvd, type, sourcePath);
				}
			}
			catch (Exception)
			{
			}

			return src;
		}

		public static PttDvdMediaSource CreateFromJob(MediaContentJobVM masterVideoJob)
		{
			var path = masterVideoJob.Job.MediaSourcePath;
			// No opened DVD is passed, so the transcoder reads from the path. The serializer then
			// restores the job's item settings onto the new tree before the job's encoder is
			// updated.
			var masterVideo =  PttDvdMediaSourceFactory.CreateFromVideoDvd(null, PttDvdMediaSourceType.DvdToFile, path, true);
			Helper.Serializer.MediaSourceItemSerializer.Read(masterVideo, masterVideoJob.Job);

			masterVideoJob.UpdateEncoder(masterVideo);
			return masterVideo;
		}

		public static PttDvdMediaSource CreateFromVideoDvd(NMTVideoDvd dvd, PttDvdMediaSourceType type, string path = null, bool oop = false)
		{
			PttDvdMediaSource src = null;

			INMTranscoderManager manager = null;
			if (oop)
			{
				manager = new NMTranscoderManagerOutProcClass();
			}
			else
			{
				manager = new NMTranscoderManagerClass();
			}
			INMTranscoder transcoder = null;
			INMTranscoderConfiguratorSourceVideoDvd dvdConfig = null;

			// The name is taken from the opened DVD's own path when there is one, and from the
			// given path otherwise.
			string sourcePath = dvd != null ? dvd.VideoDvdPath : path;

			// A type other than these two leaves src null.
			switch (type)
			{
				case PttDvdMediaSourceType.DvdToFile:
					transcoder = manager.CreateTranscoder("NMT.TranscoderId.DvdToFile..{BF73B917-6BEB-4D03-9E3F-6EC8C5CE4996}");

					dvdConfig = transcoder.GetTranscoderSource().GetSourceConfigurator(Constants.Configurator.SourceDvd) as INMTranscoderConfiguratorSourceVideoDvd;
					if (dvd == null)
					{
						TranscodeHelper.SetSourcePath(transcoder, path);
					}
					else
					{
						dvdConfig.VideoDvd = dvd;
					}

					src = new PttDvdMediaSource(dvd, transcoder, transcoder.GetRootItemConfigurator(), sourcePath);

					break;
				case PttDvdMediaSourceType.DvdToDvd:
					transcoder = manager.CreateTranscoder(Constants.TranscoderID.DvdToDvd);
					dvdConfig = transcoder.GetTranscoderSource().GetSourceConfigurator(Constants.Configurator.SourceDvd) as INMTranscoderConfiguratorSourceVideoDvd;
					if (dvd == null)
					{
						TranscodeHelper.SetSourcePath(transcoder, path);
					}
					else
					{
						dvdConfig.VideoDvd = dvd;
					}

					src = new PTT.MediaSource.PttDvdShrinkingMediaSource(dvd, transcoder, transcoder.GetRootItemConfigurator(), sourcePath);

					break;

			}

			// A folder named VIDEO_TS at a drive root, such as D:\VIDEO_TS, takes the volume label
			// if it is non-empty. A deeper one, such as C:\Rips\Film\VIDEO_TS, takes "Film". Any
			// other folder gives its own name.
			if (src != null && src.Name == "DVD")
			{
				var dir = new DirectoryInfo(sourcePath);
				if (dir != null)
				{
					if ("VIDEO_TS".Equals(dir.Name, StringComparison.InvariantCultureIgnoreCase))
					{
						var parent = dir.Parent;
						if (parent != null)
						{
							if (parent.Parent == null)
							{
								var volume = new DriveInfo(parent.Name);
								if (volume != null && !string.IsNullOrEmpty(volume.VolumeLabel))
								{
									src.Name = volume.VolumeLabel;
								}
							}
							else
							{
								src.Name = parent.Name;
							}
						}
					}
					else
					{
						src.Name = dir.Name;
					}
				}
			}

			// Only the manager is released here; the transcoder stays owned by the media source.
			if (System.Runtime.InteropServices.Marshal.IsComObject(manager)) System.Runtime.InteropServices.Marshal.ReleaseComObject(manager);

			return src;
		}
	}
}
