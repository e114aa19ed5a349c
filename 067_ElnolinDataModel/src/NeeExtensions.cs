/*
 * Extension helpers that build and edit NEE timelines from managed code: loading and saving them
 * as XML, applying templates, adding sources, transitions, pan-and-zoom and volume effects, and
 * looping a background audio file over the whole timeline. COM helper objects created here are
 * released in finally blocks, so they are freed even when a call throws. Sources are tagged
 * through INeCustomData, and effects are found by GUID among a source's effects. Effect values are
 * changed by reading a property from a property set, editing it and writing it back with
 * SetProperty. Audio tracks go into the timeline's single audio group, which is created with a 48
 * kHz stereo 16-bit format when absent.
 */
using NEE;
using NeFX.Interop;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using EllemexMovieWizard;
using NFX;
using Elnolin.Sdk.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;

namespace Elnolin.DataModel
{
	public static partial class NeeExtensions
	{
		/// <summary>
		/// Lower bound for downscaled pictures: in each dimension the target size is the larger of
		/// this and the primary screen.
		/// </summary>
		private static readonly Size FullHdSize = new Size(1920, 1080);

		/// <summary>
		/// Identifies the volume effect among a source's effects; GetVolumeEffect looks it up by
		/// this GUID and creates it with this GUID when missing.
		/// </summary>
		private static readonly Guid VolumeEffectId = new Guid("0152F9EF-CD33-48a4-8650-F9B41826A444");

		/// <summary>
		/// Stores the picture flag as custom data under a fixed GUID; does nothing when the source
		/// does not implement INeCustomData.
		/// </summary>
		public static void ForcePictureMediaKind(this INeTimelineSource source, bool isPicture)
		{
			INeCustomData sourceCustomData = source as INeCustomData;
			if (sourceCustomData != null)
			{
				sourceCustomData.SetData(Guid.Parse("560140B1-76FA-49cf-84ED-2DC17B104476"), isPicture);
			}
		}

		/// <summary>
		/// Saves the local file path of the URI, not the URI itself; a null URI or a source without
		/// custom data only logs a warning.
		/// </summary>
		public static void SetThumbnailUri(this INeTimelineSource source, Uri thumbnailUri)
		{
			INeCustomData sourceCustomData = source as INeCustomData;
			if (sourceCustomData != null && thumbnailUri != null)
			{
				sourceCustomData.SetData(Guid.Parse("5858C2E7-BC39-434b-BD2B-E29F7C69CF58"), thumbnailUri.LocalPath);
			}
			else
			{
				Trace.TraceWarning("failed to set thumbnail for timeline source");
			}
		}

		/// <summary>
		/// Throws ArgumentException before any COM object is created when the file does not exist.
		/// The template is loaded with an empty second argument and applied directly to the given
		/// timeline.
		/// </summary>
		public static void ApplyTemplate(this NeTimeline timeline, string path)
		{
			if (!FileOperations.Exists(path))
			{
				throw new ArgumentException("Path was invalid.");
			}

			NeMovieWizard neMovieWizard = null;
			INeMWTemplate neMWTemplate = null;

			try
			{
				neMovieWizard = new NeMovieWizard();
				neMWTemplate = neMovieWizard.LoadTemplate(path, "");
				neMovieWizard.ApplyTemplate(neMWTemplate, timeline);
			}
			finally
			{
				// Released in reverse order of creation; the IsComObject check matters because
				// ReleaseComObject throws on an object that is not a COM object.
				if (neMWTemplate != null && Marshal.IsComObject(neMWTemplate))
				{
					Marshal.ReleaseComObject(neMWTemplate);
				}

				if (neMovieWizard != null && Marshal.IsComObject(neMovieWizard))
				{
					Marshal.ReleaseComObject(neMovieWizard);
				}
			}
		}

		/// <summary>
		/// Fills the passed timeline from the XML file and returns that same instance, so the call
		/// can be chained after construction.
		/// </summary>
		public static NeTimeline Load(this NeTimeline timeline, string path)
		{
			NeTLParser neTlParser = null;

			try
			{
				neTlParser = new NeTLParserClass();
				neTlParser.XMLFile2Timeline(timeline, path);
			}
			finally
			{
				if (neTlParser != null && Marshal.IsComObject(neTlParser))
				{
					Marshal.ReleaseComObject(neTlParser);
				}
			}

			return timeline;
		}

		/// <summary>
		/// Counterpart of Load: writes the timeline to the XML file at path with a fresh parser,
		/// which is released even when writing fails.
		/// </summary>
		public static void StoreToXml(this NeTimeline timeline, string path)
		{
			NeTLParser neTlParser = null;

			try
			{
				neTlParser = new NeTLParserClass();
				neTlParser.Timeline2XMLFile(timeline, path);
			}
			finally
			{
				if (neTlParser != null && Marshal.IsComObject(neTlParser))
				{
					Marshal.ReleaseComObject(neTlParser);
				}
			}
		}

		public static void SetVideoOutputFormat(this INeTimelineGroup group, TimelineVideoFormat outputFormat)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}

			// The output format is read, changed and assigned back as a whole; the type is
			// switched to video before the video format is filled in.
			TLOutputFormat tlOutputFormat = group.OutputFormat;
			tlOutputFormat.Type = TLGroupType.VIDEO;
			tlOutputFormat.VideoFormat = outputFormat.ToVideoFormat();
			group.OutputFormat = tlOutputFormat;
		}

		public static TLVideoFormat ToVideoFormat(this TimelineVideoFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}

			// Width, height and frame duration are cast to int, so fractional values are
			// truncated; the color space is left unknown.
			return new TLVideoFormat
			{
				Width = (int)format.Resolution.Width,
				Height = (int)format.Resolution.Height,
				FrameDuration = (int)format.FrameDuration,
				Color = TLColorSpace.TL_COLOR_UNKNOWN,
				AspectRatio = format.AspectRatio
			};
		}

		/// <summary>
		/// The id must be a GUID string, otherwise the Guid constructor throws FormatException. The
		/// transition spans start to start + duration on the timeline.
		/// </summary>
		public static void AddTransition(this INeTimelineSource source, string id, TimeSpan start, TimeSpan duration)
		{
			// Dont call NEE.INeTimelineSourceEx.TransitionAdd2()! It causes a crash.
			NeTimelineTransition transition =
			new NeTimelineTransitionClass
			{
				GUID = new Guid(id),
				TimelineTime = NeeHelpers.ToReferenceTimeSpan(start, start + duration)
			};
			(source as INeTransitionable).AddTransition(transition);
		}

		/// <summary>
		/// Adds the effect to the source first and then returns a wrapper around that same effect
		/// object, so SetType and SetSpeed on the wrapper change the effect already attached.
		/// </summary>
		public static PanAndZoomEffect AddPanAndZoomEffect(this INeTimelineSource source, TimeSpan start, TimeSpan duration)
		{
			NeTimelineEffect effect =
			new NeTimelineEffectClass
			{
				GUID = PanAndZoomEffect.Id,
				Priority = 0,
				TimelineTime = NeeHelpers.ToReferenceTimeSpan(start, start + duration)
			};

			source.AddEffect(effect);

			return new PanAndZoomEffect(effect);
		}

		/// <summary>
		/// Reads property 0 of dynamic property set 0. Because GetVolumeEffect creates a missing
		/// effect, reading the volume can add a volume effect to the source.
		/// </summary>
		internal static double GetVolume(this INeTimelineSource source)
		{
			NeTimelineEffect volumeEffect = source.GetVolumeEffect();
			IFXDynamicPropertySet propertySet = volumeEffect.PropertyConfig.DynamicPropertyManager.GetDynamicPropertySet(0);
			IFXProperty property = propertySet.GetProperty(0);
			return (property as IFXPropertyDouble).Value;
		}

		internal static NeTimelineEffect SetVolume(this INeTimelineSource source, double value)
		{
			NeTimelineEffect volumeEffect = source.GetVolumeEffect();
			volumeEffect.SetVolume(value);
			return volumeEffect;
		}

		/// <summary>
		/// Sets a single volume in property set 0; the property is written back with SetProperty
		/// after its value is changed.
		/// </summary>
		internal static NeTimelineEffect SetVolume(this NeTimelineEffect volumeEffect, double value)
		{
			IFXDynamicPropertySet propertySet = volumeEffect.PropertyConfig.DynamicPropertyManager.GetDynamicPropertySet(0);
			IFXProperty property = propertySet.GetProperty(0);
			(property as IFXPropertyDouble).Value = value;
			propertySet.SetProperty(0, property);
			return volumeEffect;
		}

		internal static void AddEffect(this INeTimelineSource source, NeTimelineEffect timelineEffect)
		{
			(source as NEE.INeEffectable).AddEffect(timelineEffect);
		}

		/// <summary>
		/// SingleOrDefault means a source with more than one volume effect throws
		/// InvalidOperationException. When none exists, a new effect covering the source's whole
		/// timeline span is created and added.
		/// </summary>
		internal static NeTimelineEffect GetVolumeEffect(this INeTimelineSource source)
		{
			NeTimelineEffect effect = source.GetEffects().Where(e => e.GUID == VolumeEffectId).SingleOrDefault();

			if (effect == null)
			{
				effect =
				new NeTimelineEffectClass
				{
					GUID = VolumeEffectId,
					Priority = 0,
					TimelineTime = source.TimelineTime
				};

				source.AddEffect(effect);
			}

			return effect;
		}

		/// <summary>
		/// Yields nothing for sources that are not effectable; effects are read lazily by index,
		/// and the count is read again on each step.
		/// </summary>
		internal static IEnumerable<NeTimelineEffect> GetEffects(this INeTimelineSource source)
		{
			INeEffectable effectable = source as INeEffectable;

			if (effectable == null)
			{
				yield break;
			}

			for (int i = 0; i < effectable.EffectsCount; i++)
			{
				yield return effectable.GetEffect(i);
			}
		}
        
		/// <summary>
		/// Sets the volume at one position of the effect, where the other overload always uses
		/// property set 0.
		/// </summary>
		internal static NeTimelineEffect SetVolume(this INeTimelineSource source, double position, double value)
		{
			NeTimelineEffect volumeEffect = source.GetVolumeEffect();
			volumeEffect.SetVolume(position, value);
			return volumeEffect;
		}

		/// <summary>
		/// The set is matched by exact equality of its position and created when none matches. If
		/// property 0 is not a double property, the value stays unchanged, but the property is
		/// still written back.
		/// </summary>
		internal static NeTimelineEffect SetVolume(this NeTimelineEffect timelineEffect, double position, double value)
		{
			IFXDynamicPropertySet propertySet = GetPropertySetByPostition(timelineEffect.PropertyConfig.DynamicPropertyManager, position);
			IFXProperty property = propertySet.GetProperty(0);
			IFXPropertyDouble propertyDouble = property as IFXPropertyDouble;
			if (propertyDouble != null)
			{
				propertyDouble.Value = value;
			}
			propertySet.SetProperty(0, property);
			return timelineEffect;
		}

		/// <summary>
		/// Fills a new audio track with back-to-back copies of the file, each playing from the
		/// file's start. Example: a 10-minute timeline and a 3-minute file give loops = 3 and rest
		/// = 1 minute, so clips cover 0-3, 3-6 and 6-9, and a last clip covers 9-10.
		/// </summary>
		public static void AddBackgroundAudioInLoop(this NeTimeline timeline, string mediaFilePath, TimeSpan mediaDuration)
		{
			if (timeline == null)
			{
				throw new ArgumentNullException("timeline");
			}

			// timeline.Duration is read as ticks. A file longer than the timeline is clamped to
			// it, which makes loops 1 and rest 0, so a single clip of the timeline's length is
			// added.
			TimeSpan duration = TimeSpan.FromTicks(timeline.Duration);
			if (duration < mediaDuration)
			{
				mediaDuration = duration;
			}

			long rest;
			long loops = Math.DivRem(duration.Ticks, mediaDuration.Ticks, out rest);

			NeTimelineTrack backgroundAudioTrack = timeline.AppendNewAudioTrack();
			backgroundAudioTrack.AppendMedia(mediaFilePath, TimeSpan.Zero, mediaDuration);
			// Starts at 1 because the first clip was appended just above.
			for (int i = 1; i < loops; i++)
			{
				TimeSpan start = TimeSpan.FromTicks(i * mediaDuration.Ticks);
				TimeSpan end = TimeSpan.FromTicks((i + 1) * mediaDuration.Ticks);
				backgroundAudioTrack.AppendMedia(mediaFilePath, start, end);
			}
			// The remainder clip ends at the timeline's duration, so it plays only the first part
			// of the file.
			if (rest > 0)
			{
				backgroundAudioTrack.AppendMedia(mediaFilePath, TimeSpan.FromTicks(loops * mediaDuration.Ticks), duration);
			}
		}

		/// <summary>
		/// A new format object on each read: 48000 samples per second, stereo, 16 bits per sample.
		/// </summary>
		private static TLAudioFormat DefaultAudioOutputFormat
		{
			get
			{
				return
				new TLAudioFormat
				{
					SamplesPerSecond = 48000,
					Channels = TLAudioChannels.STEREO,
					BitsPerSample = 16
				};
			}
		}

		internal static NeTimelineGroup AddNewAudioGroup(this INeTimeline timeline)
		{
			var timelineGroup = new NeTimelineGroupClass();
			timelineGroup.SetAudioOutputFormat(DefaultAudioOutputFormat);
			timeline.AddGroup(timelineGroup);

			return timelineGroup;
		}

		/// <summary>
		/// The track is created with IsMixable set to false before it joins the audio group.
		/// </summary>
		internal static NeTimelineTrack AppendNewAudioTrack(this NeTimeline timeline)
		{
			var timelineTrack =
			new NeTimelineTrackClass
			{
				IsMixable = false
			};

			timeline.AppendAudioTrack(timelineTrack);

			return timelineTrack;
		}

		internal static void AppendAudioTrack(this NeTimeline timeline, NeTimelineTrack timelineTrack)
		{
			// SingleOrDefault throws when the timeline has more than one audio group; with none, a
			// new group with the default audio format is added first.
			NeTimelineGroup audioGroup = timeline.GetGroups().Where(group => group.Type == TLGroupType.AUDIO).SingleOrDefault();

			if (audioGroup == null)
			{
				audioGroup = timeline.AddNewAudioGroup();
			}

			audioGroup.AppendAudioTrack(timelineTrack);
		}

		/// <summary>
		/// Same read-modify-write pattern as SetVideoOutputFormat, but with the audio type and
		/// format.
		/// </summary>
		private static void SetAudioOutputFormat(this NeTimelineGroup timelineGroup, TLAudioFormat format)
		{
			TLOutputFormat tlOutputFormat = timelineGroup.OutputFormat;
			tlOutputFormat.Type = TLGroupType.AUDIO;
			tlOutputFormat.AudioFormat = format;
			timelineGroup.OutputFormat = tlOutputFormat;
		}

		/// <summary>
		/// The media name comes from the item's local path, or from a downscaled temporary copy
		/// when the item is oversized.
		/// </summary>
		internal static NeTimelineSource AddSource(this INeTimelineTrack timelineTrack, int streamIndex, IUIMediaItem item, REFERENCE_TIME_SPAN mediaTime, REFERENCE_TIME_SPAN timelineTime, bool addThumbnail, bool isVideoTrack)
		{
			return timelineTrack.AddSource(streamIndex, item, mediaTime, timelineTime, addThumbnail, isVideoTrack, GetMediaNameFromMediaItem(item));
		}

		/// <summary>
		/// Builds the source with its media and timeline spans, then hands it to the overload that
		/// sets the picture flag and adds it to the track.
		/// </summary>
		internal static NeTimelineSource AddSource(this INeTimelineTrack timelineTrack, int streamIndex, IUIMediaItem item, REFERENCE_TIME_SPAN mediaTime, REFERENCE_TIME_SPAN timelineTime, bool addThumbnail, bool isVideoTrack, string path)
		{
			NeTimelineSource source = new NeTimelineSourceClass();
			source.MediaName = path;
			source.MediaTime = mediaTime;
			source.TimelineTime = timelineTime;
			source.StreamIndex = streamIndex;

			return timelineTrack.AddSource(streamIndex, source, item, addThumbnail, isVideoTrack);
		}

		/// <summary>
		/// For an oversized item this writes a new file to disk before returning its path.
		/// </summary>
		private static string GetMediaNameFromMediaItem(IUIMediaItem item)
		{
			string originalMediaInputFile = item.Uri.LocalPath;
			string inputMediaFile = originalMediaInputFile;
			if (item.IsOversized())
			{
				inputMediaFile = CreateDownScaledTemporaryFile(originalMediaInputFile);
			}

			return inputMediaFile;
		}

		/// <summary>
		/// Writes a thumbnail of the picture into a new temp file. Bounds are the larger of screen
		/// and Full HD in each dimension: a 2560x1440 screen gives 2560x1440, and a 1366x768 screen
		/// gives 1920x1080.
		/// </summary>
		private static string CreateDownScaledTemporaryFile(string sourcePath)
		{
			string outputPath = GetPathToTemporaryFile(sourcePath);

			using (var thumbnailManager = new ImageManager(sourcePath))
			{
				// CreateNew makes the open fail if a file already exists at the generated path.
				using (var stream = FileOperations.Open(outputPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
				{
					double width = Math.Max(SystemParameters.PrimaryScreenWidth, FullHdSize.Width);
					double height = Math.Max(SystemParameters.PrimaryScreenHeight, FullHdSize.Height);
					thumbnailManager.CreateThumbnail((int)width, (int)height, stream);
				}
			}

			return outputPath;
		}

		private static string GetPathToTemporaryFile(string path)
		{
			// Keeps the source file's extension, so the temporary copy has the same file type
			// suffix.
			return FileOperations.CreateTempFilePath(System.IO.Path.GetTempPath(), "NKM", System.IO.Path.GetExtension(path));
		}

		internal static NeTimelineSource AddSource(this INeTimelineTrack timelineTrack, int streamIndex, NeTimelineSource source, IUIMediaItem item, bool addThumbnail, bool isVideoTrack)
		{
			source.StreamIndex = streamIndex;

			// Pictures are flagged as pictures on any track; other media are flagged as not
			// pictures only on video tracks, and on audio tracks the flag is left untouched.
			if (item.MediaKind == MediaKind.Picture)
			{
				source.ForcePictureMediaKind(true);
			}
			else if (isVideoTrack)
			{
				source.ForcePictureMediaKind(false);
			}

			timelineTrack.AddSource(source);
			return source;
		}

		/// <summary>
		/// Uses stream index 0.
		/// </summary>
		public static NeTimelineSource AppendMedia(this INeTimelineTrack timelineTrack, string path, TimeSpan start, TimeSpan end)
		{
			return timelineTrack.AppendMedia(0, path, start, end);
		}

		/// <summary>
		/// The source plays the file from its start for end - start and is placed from start to end
		/// on the timeline.
		/// </summary>
		public static NeTimelineSource AppendMedia(this INeTimelineTrack timelineTrack, int streamIndex, string path, TimeSpan start, TimeSpan end)
		{
			NeTimelineSource source = new NeTimelineSourceClass();
			source.MediaName = path;
			source.MediaTime = NeeHelpers.ToReferenceTimeSpan(TimeSpan.Zero, end - start);
			source.StreamIndex = streamIndex;
			source.TimelineTime = NeeHelpers.ToReferenceTimeSpan(start, end);

			if (timelineTrack == null)
			{
				throw new ArgumentNullException("timelineTrack");
			}

			timelineTrack.AddSource(source);
			return source;
		}

		/// <summary>
		/// Maps seconds to a 0-100 scale on which 17.5 seconds or more reach 100; the cast
		/// truncates, so 10 seconds gives 57. Negative durations are not clamped. Results from 0 to
		/// 100 fall in the range PanAndZoomEffect.SetSpeed accepts.
		/// </summary>
		public static long GetNormalizedEffectSpeed(TimeSpan duration)
		{
			long speed = (long)(duration.TotalSeconds * (100.0 / 17.5));

			if (speed > 100)
			{
				speed = 100;
			}
			return speed;
		}

		/// <summary>
		/// A null timeline yields nothing; groups that are not NeTimelineGroup come through as
		/// null.
		/// </summary>
		internal static IEnumerable<NeTimelineGroup> GetGroups(this NeTimeline timeline)
		{
			if (timeline != null)
			{
				for (int i = 0; i < timeline.GroupsCount; i++)
				{
					yield return timeline.GetGroup(i) as NeTimelineGroup;
				}
			}
		}

		/// <summary>
		/// Only video tracks are enumerated, through VTracksCount and GetVTrack; entries of another
		/// type are yielded as null.
		/// </summary>
		internal static IEnumerable<NeTimelineTrack> GetTracks(this NeTimelineGroup group)
		{
			if (group != null)
			{
				for (int i = 0; i < group.VTracksCount; i++)
				{
					yield return group.GetVTrack(i) as NeTimelineTrack;
				}
			}
		}

		internal static IEnumerable<NeTimelineSource> GetSources(this NeTimelineTrack timelineTrack)
		{
			if (timelineTrack != null)
			{
				for (int i = 0; i < timelineTrack.SourcesCount; i++)
				{
					yield return timelineTrack.GetSource(i) as NeTimelineSource;
				}
			}
		}

		/// <summary>
		/// Indexes with uint to match the manager's set count; a null manager yields nothing.
		/// </summary>
		internal static IEnumerable<IFXDynamicPropertySet> GetPropertySets(this IFXDynamicPropertyManager manager)
		{
			if (manager != null)
			{
				for (uint i = 0; i < manager.DynamicPropertySetCount; i++)
				{
					yield return manager.GetDynamicPropertySet(i);
				}
			}
		}

		internal static IFXDynamicPropertySet GetPropertySetByPostition(this IFXDynamicPropertyManager manager, double position)
		{
			var propertySet = manager.GetPropertySets().Where(set => set.Position == position).FirstOrDefault();
			return propertySet ?? manager.CreateDynamicPropertySet(position);
		}
	}
}
