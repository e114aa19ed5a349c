#define CODE_ANALYSIS

namespace Ellemex.Framework.MediaLibrary
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Threading;

	using Ellemex.Framework.SmmBasics;
	using Ellemex.Framework.SmmContracts;
	using Ellemex.Framework.SmmContracts.MediaLibrary;
	using Ellemex.Framework.SmmContracts.VideoAnalysis;
	using Ellemex.Framework.Toolkit;

	public class MetadataProvider : BasicMetadataProvider
	{
		private string album = string.Empty;
		private string artist = string.Empty;
		private string albumArtist = string.Empty;
		private string title = string.Empty;
		private string genre = string.Empty;
		private List<string> videoStreams = new List<string>();
		private List<string> audioStreams = new List<string>();

		/// <summary>
		/// A provider that is not part of a file scan starts with an unknown media kind. NaN marks
		/// a missing GPS position, since 0,0 is a real location.
		/// </summary>
		public MetadataProvider(Uri itemUri, bool isFileScan)
			: base(itemUri)
		{
			if (isFileScan == false)
			{
				this.MediaKind = MediaKind.None;
			}
			this.Latitude = Double.NaN;
			this.Longitude = Double.NaN;
		}

		/// <summary>
		/// Used when metadata already exists as an object. The file times and size come from the
		/// caller, not from the file system.
		/// </summary>
		private MetadataProvider(DateTime fileModificationTime, long fileSize)
			: base(fileModificationTime, fileSize)
		{
			this.Latitude = Double.NaN;
			this.Longitude = Double.NaN;
		}

		public static MetadataProvider Create(Uri itemUri)
		{
			return Create(itemUri, false, false, null);
		}

		/// <summary>
		/// Creates a new instance and retrieves the metadata of the object
		/// by calling the <see cref="MediaLibrary.GlobalMetadataProvider"/>.
		/// Create an instance of <type>MetadataProvider</type> with <paramref name="libraryAdapter"/>
		/// will update the changeIndexes of <paramref name="libraryAdapter"/> by the result of 
		/// <see cref="MediaLibrary.GlobalMetadataProvider.GetChangeIndexes"/>
		/// </summary>
		/// <param name="itemUri">Uri of file(local file path or http uri)</param>
		/// <param name="lazyUpdate">
		/// if set to <see langword="true"/> the Metadata will be retrieved in background and
		/// the caller must call <see cref="MediaLibrary.MetadataProvider.ForceGmdsUpdate"/> after a set of items has been updated.
		/// if the update mode is lazy, you must pass a <paramref name="libraryAdapter"/>,
		/// after call <see cref="MediaLibrary.MetadataProvider.ForceGmdsUpdate"/>, the <see cref="ChangeIndexSet"/> of library 
		/// will be updated
		/// </param>
		/// <param name="forceBufferingMediaPath">
		/// if set to <see langword="true"/> a <see cref="BufferingMediaPath"/> instance will be
		/// created to access items in local file system independent from <paramref name="lazyUpdate"/>.
		/// if <paramref name="lazyUpdate"/> is set to true and <paramref name="forceBufferingMediaPath"/> is false 
		/// a <see cref="MediaPath"/>, which provides better performance for lazy update, is created
		/// </param>
		/// <param name="libraryAdapter">the library adapter calling this method</param>
		/// <returns>the new instance of MetadataProvider</returns>
		public static MetadataProvider Create(Uri itemUri, bool lazyUpdate, bool forceBufferingMediaPath = false, LibraryAdapter libraryAdapter = null)
		{
			if (itemUri == null)
			{
				throw new ArgumentNullException("itemUri");
			}

			// The provider passes itself to the reader below, which fills its properties by
			// reflection.
			MetadataProvider provider = new MetadataProvider(itemUri, false);
			MediaPath mediaPath;

			// Local files normally get a plain path. Non-file URIs, such as http, always get a
			// buffering path, and so does any item when buffering is forced.
			if (itemUri.IsFile && forceBufferingMediaPath == false)
			{
				mediaPath = new MediaPath(itemUri, false);
			}
			else
			{
				mediaPath = new BufferingMediaPath(itemUri, provider, false);
			}

			// With lazyUpdate the reading runs in the background, and values are complete only
			// after ForceGmdsUpdate. The last write time is passed so the reader can compare it
			// with what it already has.
			MediaLibrary.GlobalMetadataProvider.AdvancedGetMetadata(mediaPath, provider, mediaPath.TryGetLastWriteTimeUtc(), lazyUpdate? GmdsUpdate.Background : GmdsUpdate.None);
			provider.PostAdjustments();
			// Change indexes are passed on only when an adapter is given; otherwise they stay with
			// the global provider.
			if (libraryAdapter != null) UpdateChangeIndexes(libraryAdapter);
			return provider;
		}

		/// <summary>
		/// Builds a provider from metadata that has already been read, without touching the file.
		/// </summary>
		public static MetadataProvider Create(
			DateTime fileModificationTime,
			long fileSize,
			IObjectMetadata objectMetadata
			)
		{
			if (objectMetadata == null)
			{
				throw new ArgumentNullException("objectMetadata");
			}

			MetadataProvider provider = new MetadataProvider(fileModificationTime, fileSize);
			MediaLibrary.GlobalMetadataProvider.AssignMetadata(objectMetadata, provider);

			// Creation and timestamp keys in the metadata override the file times given by the
			// caller. They are applied before PostAdjustments, so a fallback item date is based on
			// them.
			IPropertyKey creationTimeKey = PropertyKeyFactory.Create(PredefinedPropertyKey.DateTimeCreated);
			IPropertyKey modifiedTimeKey = PropertyKeyFactory.Create(PredefinedPropertyKey.Timestamp);

			if (objectMetadata.GeneralMetadata.HasProperty(creationTimeKey))
			{
				provider.FileCreationTime = objectMetadata.GeneralMetadata.GetTimestamp(creationTimeKey);
			}
			if (objectMetadata.GeneralMetadata.HasProperty(modifiedTimeKey))
			{
				provider.FileModificationTime = objectMetadata.GeneralMetadata.GetTimestamp(modifiedTimeKey);
			}

			provider.PostAdjustments();
			return provider;
		}

		/// <summary>
		/// Fills derived values once the reflected properties are set. The rotation swap must come
		/// before the aspect ratio step, or a portrait photo would get a landscape ratio.
		/// </summary>
		private void PostAdjustments()
		{
			// MinValue means no tag such as the original date, the date or the MP4 creation time
			// supplied a capture time, so a file time is used instead.
			if (this.ItemCreationTime == DateTime.MinValue)
			{
				// The earlier of the two file times wins, because a copied file often gets a new
				// creation time that is later than its modification time. When both are equal the
				// modification time is taken.
				if (this.FileCreationTime < this.FileModificationTime)
				{
					this.ItemCreationTime = this.FileCreationTime;
					this.ItemCreateTimeSource = ItemCreateTimeSource.CreationTime;
				}
				else
				{
					this.ItemCreationTime = this.FileModificationTime;
					this.ItemCreateTimeSource = ItemCreateTimeSource.ModificationTime;
				}
			}

			// Only 90 and 270 degrees change the displayed width and height; 0 and 180 keep them.
			// For example 4000x3000 with rotation 90 becomes 3000x4000.
			if (this.IsRotatedImage)
			{
				this.Resolution = new Size(this.Resolution.Height, this.Resolution.Width);
			}

			// A ratio already read from the stream is kept. The height check avoids dividing by
			// zero when no resolution is known. For example 1920x1080 gives 1.777 and 3000x4000
			// gives 0.75.
			if (this.AspectRatio == 0f && this.Resolution.Height > 0)
			{
				this.AspectRatio = (float)(this.Resolution.Width / this.Resolution.Height);
			}
		}

		/// <summary>
		/// Call it after call <see cref="MetadataProvider.Create(System.Uri, bool)"/>
		/// with lazyUpdate set true, in this case the metadata will be updated in background, so
		/// you can't get new <see cref="MetadataProvider"/> instance with the updated metadata
		///  when calling <see cref="MetadataProvider.Create(System.Uri, bool)"/> as in the 
		///  normal mode. you need call this method to tell the GlobalMetadataProvider
		///  to update the metadata, after that, you can call
		///   <see cref="MetadataProvider.ApplyMetadata"/>
		///  to get the latest values.
		///  <see cref="ChangeIndexSet" /> of library will also be updated
		/// </summary>
		/// <param name="libraryAdapter">the library adapter calling this method, to update the
		/// <see cref="ChangeIndexSet" /> of library</param>
		public static void ForceGmdsUpdate(LibraryAdapter libraryAdapter)
		{
			// An adapter is required here, because the indexes produced by the forced update must
			// go somewhere.
			if (libraryAdapter == null) throw new ArgumentNullException("libraryAdapter");
			MediaLibrary.GlobalMetadataProvider.ForceGmdsUpdate();
			UpdateChangeIndexes(libraryAdapter);
		}

		/// <summary>
		/// Moves the change indexes collected by the global provider into the library and saves
		/// them. Nothing is done when there are none.
		/// </summary>
		private static void UpdateChangeIndexes(LibraryAdapter libraryAdapter)
		{
			IEnumerable<long> newIndexes = MediaLibrary.GlobalMetadataProvider.GetChangeIndexes();
			if (newIndexes.Any())
			{
				// The library is reached through the adapter at normal dispatcher priority, so the
				// index set is only touched through that adapter.
				libraryAdapter.Invoke((MediaLibrary mediaLibrary) => {
									ChangeIndexSet indexes = mediaLibrary.GetChangeIndexes();
									foreach (long index in newIndexes)
									{
										indexes.Add(index);
									}
									mediaLibrary.SaveChangeIndexes();
								}, DispatcherPriority.Normal);

				// Clears the collected indexes so the next call does not add the same items a
				// second time.
				MediaLibrary.GlobalMetadataProvider.ClearChangeIndexes(); 
			}
		}

		#region Public Properties

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Upnp")]
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.MediaClass)]
		public string UpnpMediaClass
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.MimeType)]
		public string MimeType
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.DeviceMediaType)]
		public string MediaType
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.Protected)]
		public bool? IsProtectedContent
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.DateTimeOriginal, PredefinedPropertyKey.DateTime, ExtendedPropertyKey.MP4CreationTime)]
		public DateTime ItemCreationTime
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Album)]
		public string Album
		{
			get
			{
				// The field can be set to null by reflection, so the getter maps null to an empty
				// string.
				return this.album ?? String.Empty;
			}
			private set
			{
				this.album = value;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.ContributingArtist, PredefinedPropertyKey.AlbumArtist)]
		public string Artist
		{
			get
			{
				return this.artist ?? String.Empty;
			}
			private set
			{
				this.artist = value;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.AlbumArtist)]
		public string AlbumArtist
		{
			get
			{
				return this.albumArtist ?? String.Empty;
			}
			private set
			{
				this.albumArtist = value;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Comment)]
		public string Comment
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Title)]
		public string Title
		{
			get
			{
				return this.title ?? String.Empty;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// Gets the rating.
		/// </summary>
		/// <value>The rating.</value>
		[MetadataIdentifier(PredefinedPropertyKey.Rating, Source=MetadataSource.Default)]
		public int Rating
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the tags.
		/// </summary>
		/// <value>The tags.</value>
		[MetadataIdentifier(PredefinedPropertyKey.Tags, Source=MetadataSource.Default, ConverterType=typeof(TagNamesConvert))]
		public IEnumerable<string> Tags
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.DisplayResolution, Source=MetadataSource.Av, ConverterType=typeof(DimensionToSizeConverter))]
		public Size Resolution
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.AspectRatio, Source=MetadataSource.Av)]
		public float AspectRatio
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.FNumber,Source=MetadataSource.Default)]
		public double ExifFNumber
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.ImageOrientation)]
		public int ImageRotation
		{
			get;
			set;
		}

		private bool IsRotatedImage
		{
			get
			{
				// Any other value, including 180, counts as not rotated.
				return this.ImageRotation == 90 || this.ImageRotation == 270;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Duration)]
		public double DurationEstimated
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the duration.
		/// </summary>
		/// <param name="uri">The URI.</param>
		/// <returns>The duration in ms</returns>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "uri")]
		public double GetDuration(Uri uri)
		{
			// The uri is not used; the value read from metadata is returned in every case.
			return this.DurationEstimated;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Genre)]
		public string Genre
		{
			get
			{
				return this.genre;
			}
			private set
			{
				// Null is stored as empty, so Genre never returns null.
				this.genre = value ?? String.Empty;
			}
		}

		/// <summary>
		/// Gets the track number.
		/// </summary>
		/// <value>The track number.</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.TrackNumber)]
		public int TrackNumber
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Year)]
		public int ProductionYear
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.PartAlbum, ConverterType = typeof(DiskNumberConverter))]
		public int DiskNumber
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.CameraModel)]
		public string CameraModel
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Iso")]
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Iso12232Speed)]
		public string Iso12232Speed
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.AudioAvgBitrate)]
		public int Bitrate
		{
			get;
			private set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.AudioChannelCount, Source=MetadataSource.Av)]
		public int ChannelCount
		{
			get;
			private set;
		}


		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.Timestamp)]
		private DateTime ModificationTime
		{
			get;
			set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.DateTimeCreated)]
		private DateTime CreationTime
		{
			get;
			set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.ExposureTime)]
		private double ExposureTime
		{
			get;
			set;
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.StreamType, Source=MetadataSource.Av)]
		private string StreamType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the frame rate.
		/// </summary>
		/// <value>The frame rate.</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.FrameRate, Source=MetadataSource.Av)]
		private double FrameRate
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the rate of the sampling.
		/// </summary>
		/// <value>The rate of the sampling.</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Set by reflection")]
		[MetadataIdentifier(PredefinedPropertyKey.SamplingRate, Source=MetadataSource.Av)]
		private int SamplingRate
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the summary.
		/// </summary>
		/// <value>The summary.</value>
		[MetadataIdentifier(PredefinedPropertyKey.Summary)]
		private string Summary
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the format of the container.
		/// </summary>
		/// <value>The format of the container.</value>
		[MetadataIdentifier(PredefinedPropertyKey.ContainerFormat)]
		private string ContainerFormat
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the number of streams.
		/// </summary>
		/// <value>The number of streams.</value>
		[MetadataIdentifier(PredefinedPropertyKey.StreamCount)]
		private int NumberOfStreams
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the interlaced.
		/// </summary>
		/// <value>The interlaced.</value>
		[MetadataIdentifier(PredefinedPropertyKey.Interlaced, Source=MetadataSource.Av)]
		private string Interlaced
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the color depth.
		/// </summary>
		/// <value>The color depth.</value>
		[MetadataIdentifier(PredefinedPropertyKey.ColorDepth, Source=MetadataSource.Av)]
		private int ColorDepth
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the size of the sample.
		/// </summary>
		/// <value>The size of the sample.</value>
		[MetadataIdentifier(PredefinedPropertyKey.SampleSize, Source=MetadataSource.Av)]
		private int SampleSize
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the max bitrate.
		/// </summary>
		/// <value>The max bitrate.</value>
		[MetadataIdentifier(PredefinedPropertyKey.AudioMaxBitrate, Source=MetadataSource.Av)]
		private int MaxBitrate
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the min bitrate.
		/// </summary>
		/// <value>The min bitrate.</value>
		[MetadataIdentifier(PredefinedPropertyKey.AudioMinBitrate, Source=MetadataSource.Av)]
		private int MinBitrate
		{
			get;
			set;
		}

		/// <summary>
		/// For Video file only, audio & video stream types.
		/// http://ffmpeg.org/doxygen/trunk/libavformat_2avformat_8h.html#aed203b359f7e29f1a88133817d7a5aac
		/// gets the video streams
		/// </summary>
		public ReadOnlyCollection<string> VideoStreams
		{
			get
			{
				// Each call wraps the live list, so items added later by AddStream show up in a
				// wrapper taken earlier.
				return new ReadOnlyCollection<string>(this.videoStreams);
			}
		}

		/// <summary>
		/// For Video file only, audio & video stream types.
		/// http://ffmpeg.org/doxygen/trunk/libavformat_2avformat_8h.html#aed203b359f7e29f1a88133817d7a5aac
		/// gets the audio streams
		/// </summary>
		public ReadOnlyCollection<string> AudioStreams
		{
			get
			{
				return new ReadOnlyCollection<string>(this.audioStreams);
			}
		}


		/// <summary>
		/// Bound to the same keys as ItemCreationTime, so this records which tag supplied that
		/// time.
		/// </summary>
		[MetadataIdentifier(PredefinedPropertyKey.DateTimeOriginal, PredefinedPropertyKey.DateTime, ExtendedPropertyKey.MP4CreationTime, ConverterType=typeof(TakenTimeSourceConverter))]
		public ItemCreateTimeSource ItemCreateTimeSource
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the latitude.
		/// </summary>
		/// <value>The latitude.</value>
		[MetadataIdentifier(PredefinedPropertyKey.GpsLatitude)]
		public double Latitude
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.GpsLongitude)]
		public double Longitude
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.GpsLatitudeRef)]
		public string LatitudeRef
		{
			get;
			private set;
		}

		[MetadataIdentifier(PredefinedPropertyKey.GpsLongitudeRef)]
		public string LongitudeRef
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the rotation.
		/// </summary>
		/// <value>The rotation.</value>
		[MetadataIdentifier(ExtendedPropertyKey.RotationDegree, Source=MetadataSource.Av)]
		public int Rotation
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.HDR, Source=MetadataSource.Av)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HDR")]
		public int HDR
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.ColorPrimaries, Source=MetadataSource.Av)]
		public int ColorPrimaries
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.TransferCharacteristics, Source=MetadataSource.Av)]
		public int TransferCharacteristics
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.MatrixCoeffs, Source=MetadataSource.Av)]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Coeffs")]
		public int MatrixCoeffs
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.GeneralProfileIdc, Source=MetadataSource.Av)]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Idc")]
		public int GeneralProfileIdc
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.Framerate, Source = MetadataSource.Av)]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Numerater")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Framerate")]
		public int FramerateNumerater
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.FramerateDen, Source = MetadataSource.Av)]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Framerate")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Donominator")]
		public int FramerateDonominator
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.IPTCCopyright)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
		public string IPTCCopyright
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.IPTCCreator)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
		public string IPTCCreator
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.IPTCCity)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
		public string IPTCCity
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.IPTCCountry)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
		public string IPTCCountry
		{
			get;
			private set;
		}

		[MetadataIdentifier(ExtendedPropertyKey.IPTCCountryCode)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
		public string IPTCCountryCode
		{
			get;
			private set;
		}

		#endregion

		#region Public Methods

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "key", Justification="Parameter key enforce by interface definition")]
		[MetadataIdentifier(PredefinedPropertyKey.StreamFormat, Source=MetadataSource.Av)]
		public void AddStream(IPropertyKey key, string streamFormat)
		{
			// A format that is neither audio nor video is dropped, so the two lists can hold fewer
			// entries than the stream count.
			if (StreamFormats.IsAudioStream(streamFormat))
			{
				this.audioStreams.Add(streamFormat);
			}
			else if (StreamFormats.IsVideoStream(streamFormat))
			{
				this.videoStreams.Add(streamFormat);
			}
		}

		#endregion
	}

    /// <summary>
    /// Turns a disk number text into an int. "2/3" gives 2, "Disc 10" gives 10, and text with no
    /// digits, null or an empty string gives 0.
    /// </summary>
    class DiskNumberConverter : IMetadataValueConverter
    {
        #region IMetadataValueConverter Members

        public object Convert(object value)
        {
            int diskNumber = 0;

            string inputValue = value as string;

            if (!string.IsNullOrEmpty(inputValue))
            {
                // Only the first run of digits counts; anything after it, such as the total count,
                // is ignored.
                Regex regEx = new Regex(@"(\d+)"); // only match if digit detected
                Match match = regEx.Match(inputValue);

                // format can be: 1, 1/1, 1/2 or similar
                if (match.Success)
                {
                    // There may be multiple "disks" of which
                    // we are interested in the first number only
                    // To have something sensible sent anyway,
                    // we offer the first group in every case
                    if (!int.TryParse(match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out diskNumber))
                    {
                        // A run of digits too long for an int, such as "99999999999", fails to
                        // parse. The warning is logged and 0 is returned, since TryParse sets its
                        // output to 0 on failure.
                        Logger.Warn("Invalid DiscNumber: " + inputValue);
                    }
                }
            }

            return diskNumber;
        }

        #endregion
    }

	/// <summary>
	/// The result depends on which key delivered the value, not on the value itself.
	/// </summary>
	class TakenTimeSourceConverter : IMetadataValueConverterWithKey
	{
		#region IMetadataValueConverter Members

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value", Justification = "No parameter usage needed, we just care about keys")]
		public object Convert(object value)
		{
			// Without a key the source cannot be known, so None is returned.
			return ItemCreateTimeSource.None;
		}

		public object Convert(object value, IPropertyKey key)
		{
			ItemCreateTimeSource itemCreateTimeSource = ItemCreateTimeSource.None;
			if (key != null)
			{
				// Any key other than these three, and a null key, leave None.
				switch ((int)key.Key)
				{
					case (int)PredefinedPropertyKey.DateTimeOriginal:
						itemCreateTimeSource = ItemCreateTimeSource.ExifDateTimeOriginal;
						break;
					case (int)PredefinedPropertyKey.DateTime:
						itemCreateTimeSource = ItemCreateTimeSource.ExifDateTime;
						break;
					case (int)ExtendedPropertyKey.MP4CreationTime:
						itemCreateTimeSource = ItemCreateTimeSource.MP4CreationTime;
						break;
				}
			}
			return itemCreateTimeSource;
		}
		#endregion
	}

	/// <summary>
	/// The value must be a Dimension; any other type fails the cast.
	/// </summary>
	class DimensionToSizeConverter : IMetadataValueConverter
	{

		#region IMetadataValueConverter Members

		public object Convert(object value)
		{
			Dimension dimension = (Dimension)value;
			return new Size(dimension.Width, dimension.Height);
		}

		#endregion
	}
}
