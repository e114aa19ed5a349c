#pragma warning disable 1591

#define CODE_ANALYSIS  // compiler switch used to apply code analysis
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
/// <summary>
/// Provider to extract thumbnails from files, get paths from stored thumbnails, and store user-specific thumbnails.
/// </summary>
[Export(typeof(IGlobalThumbnailProvider))]
public class ThumbnailProvider : ThumbnailProviderBase, IGlobalThumbnailProvider, IGlobalStreamThumbnailProvider, ITestGlobalThumbnailProvider
{
	#region PRIVATE MEMBERS

	/// <summary>
	/// Each constant is the longer edge in pixels of its ThumbnailSize. For example, Large320x240
	/// gives 320 and Pico16x12 gives 16. ConvertSize does the mapping.
	/// </summary>
	private
	const int  thumbnailLargePixel = 320;
	private
	const int thumbnailSmallPixel = 160;
	private
	const int thumbnailMiniPixel = 80;
	private
	const int thumbnailMicroPixel = 64;
	private
	const int thumbnailNanoPixel = 32;
	private
	const int thumbnailPicoPixel = 16;

	#endregion

	/// <summary>
	/// Number of bytes a thumbnail must not exceed.
	/// </summary>
	internal const int ThumbnailMaxLength = 262144; // 0.25 MByte

	/// <summary>
	/// Initializes a new instance of the <see cref="ThumbnailProvider"/> class.
	/// </summary>
	/// <param name="gmds">Global metadata store.</param>
	/// <param name="pathMapper">Maps paths <see cref="IMediaPath"/> to object ids <see cref="IMediaObjectId"/>.</param>
	[ImportingConstructor]
	public ThumbnailProvider(IGlobalMetadataStore gmds, IObjectIdPathMapper pathMapper)
	{
		if (gmds == null)
		{
			throw new ArgumentNullException("gmds");
		}
		if (pathMapper == null)
		{
			throw new ArgumentNullException("pathMapper");
		}
		this.Gmds = gmds;
		PathMapper = pathMapper;
		// The writer timeout is given in seconds: 600 s = 10 minutes.
		this.GmdsWriter = gmds.GetGmdsWriter(600); // 10 Minutes Timeout
	}

	#region IThumbnailProvider Members

	/// <summary>
	/// Stores a thumbnail for a source file received from outside.
	/// </summary>
	/// <param name="sourceFile">Source file whose thumbnail is overridden.</param>
	/// <param name="userThumbnail">The user thumbnail. Set to <see langword="null"/> to clear the user thumbnail.</param>
	/// <param name="fileModificationTime"> The modification time (UTC) of the file.
	/// A <see cref="DateTimeKind.Local"/> time is converted to UTC.</param>
	/// <exception cref="ArgumentNullException"><paramref name="sourceFile"/> is null.</exception>
	/// <exception cref="ArgumentException">Sourcefile is a directory.</exception>
	/// <exception cref="ThumbnailProviderException">An error occurred, either during storing the new thumbnail or clearing it.</exception>
	public void StoreUserThumbnail(IMediaPath sourceFile, IMediaPath userThumbnail, DateTime fileModificationTime)
	{
		if (sourceFile == null)
		{
			throw new ArgumentNullException("sourceFile");
		}
		if (sourceFile.IsDirectory)
		{
			throw new ArgumentException("Must be not a directory", "sourceFile");
		}
		// Only Local times are converted. Utc and Unspecified times pass unchanged and are treated
		// as UTC from here on.
		if (fileModificationTime.Kind == DateTimeKind.Local)
		{
			fileModificationTime = fileModificationTime.ToUniversalTime();
		}

		if (userThumbnail != null)
		{
			// Both sizes are scaled into temporary files before anything is stored. Each file
			// holds the user picture scaled to the longer edge from ConvertSize, 160 and 320
			// pixels.
			string scaledUserThumb = ScaleThumbnail(userThumbnail, ThumbnailSize.Small160x120);
			string scaledUserThumbLarge = ScaleThumbnail(userThumbnail, ThumbnailSize.Large320x240);

			StoreUserThumbnail(sourceFile, scaledUserThumb, ThumbnailSize.Small160x120, fileModificationTime);
			StoreUserThumbnail(sourceFile, scaledUserThumbLarge, ThumbnailSize.Large320x240, fileModificationTime);

			// The scaled pictures have been copied into storage, so the temporary files are no
			// longer needed.
			DeleteFile(scaledUserThumb);
			DeleteFile(scaledUserThumbLarge);
		}
		else
		{
			// Sizes without an existing thumbnail are skipped, because ClearUserThumbnail throws
			// when GMDS holds no file for them. Large is handled before Small.
			if (IsThumbnailExisting(sourceFile, ThumbnailSize.Large320x240, fileModificationTime))
			{
				ClearUserThumbnail(sourceFile, ThumbnailSize.Large320x240, fileModificationTime);
			}
			if (IsThumbnailExisting(sourceFile, ThumbnailSize.Small160x120, fileModificationTime))
			{
				ClearUserThumbnail(sourceFile, ThumbnailSize.Small160x120, fileModificationTime);
			}
		}
	}

	/// <summary>
	/// Delete thumbnail.
	/// </summary>
	/// <param name="sourceId">Source object for the thumbnail to delete.</param>
	public void Delete(IMediaObjectId sourceId)
	{
	}


	/// <summary>
	/// Gets thumbnails sourceFiles determined by their sizes.  
	/// Extracts thumbnail from source file if no thumbnail exists and updates the database according to <paramref name="updateMode"/>
	/// </summary>
	/// <param name="sourceId">Object to get the thumbnail(s) of.</param>
	/// <param name="sizes">The sizes of the resulting thumbnail, ordered in descending size (first big thumbnail then small).</param>
	/// <param name="fileModificationTime">
	/// The modification time (UTC) of the <paramref name="sourceId"/> to extract from. Used to determine whether the thumbnail is up-to-date.
	///  A <see cref="DateTimeKind.Local"/> time is converted to UTC.
	///   </param>
	/// <param name="updateMode">The update behavior as in <see cref="GetThumbnail"/>.</param>
	/// <param name="extractionMode">Specifies wether thumbnail extraction result and source path are required immediately.</param>
	/// <returns>The paths to the requested thumbnails. If the extraction fails, an empty list is returned.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="sizes"/> is <see langword="null"/>.</exception>
	/// <exception cref="ThumbnailProviderException"><paramref name="sizes"/> is not in descending order.</exception>
	/// <remarks>Thumbnail extraction in <see cref="ThumbnailExtraction.DelayedExtraction"/> mode will
	/// not allow to detect invalid thumbnails in GMDS.</remarks>
	public IEnumerable<IMediaPath> GetThumbnails(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction extractionMode)
	{
		GtnpCourse course = GtnpCourse.None;
		return GetThumbnailsWithCourseInfo(sourceId, sizes, fileModificationTime, updateMode, extractionMode, ref course);
	}

	/// <summary>
	/// Same as <see cref="GetThumbnails"/>.
	/// If course flags set with <paramref name="course"/> are not GtnpCourse.None, they indicate wether thumbnails were extracted anew or reused.
	/// The thumbnail course flags within <paramref name="course"/> are "ORed" with course flags previously set.
	/// </summary>
	public IEnumerable<IMediaPath> GetThumbnailsWithCourseInfo(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction extractionMode, ref GtnpCourse course)
	{
		if (sizes == null)
		{
			throw new ArgumentNullException("sizes");
		}
		if (fileModificationTime.Kind == DateTimeKind.Local)
		{
			fileModificationTime = fileModificationTime.ToUniversalTime();
		}

		// thumbFiles gets one path per requested size, in input order. thumbFilesAndSizes gets
		// only the sizes that must be extracted.
		var thumbFilesAndSizes = new List<ThumbnailFileAndSize>();
		var thumbFiles = new List<IMediaPath>();

		foreach (ThumbnailSize thumbnailSize in sizes)
		{
			IPropertyKey thumbnailPropertyKey;
			IMediaPath thumbPath;
			if (IsThumbnailAlreadyExtracted(sourceId, thumbnailSize, fileModificationTime, out thumbPath,
				out thumbnailPropertyKey, ref course))
			{
				thumbFiles.Add(thumbPath);
			}
			else
			{
				// The storage path is returned before extraction, since extraction writes to this
				// location. It is dropped below if extraction fails.
				thumbFiles.Add(thumbPath);
				thumbFilesAndSizes.Add(new ThumbnailFileAndSize(GetFileUri(thumbPath).LocalPath, thumbnailSize));
			}
		}

		// When every size is current, nothing is extracted and GMDS is not written.
		if (thumbFilesAndSizes.Any())
		{
			// check order
			if (thumbFilesAndSizes.Count() > 1)
			{
				// Only the sizes to be extracted are checked, and equal neighbours pass. For
				// example, 320, 160, 160 passes while 160, 320 throws. The check runs before any
				// extraction starts.
				var lastSize = int.MaxValue;
				foreach (var file in thumbFilesAndSizes)
				{
					if (file.SizeInPixels <= lastSize)
						lastSize = file.SizeInPixels;
					else
						throw new ThumbnailProviderException("Wrong order of thumbnail sizes.");
				}
			}

			// no invoke data means the source is poisoned
			IObjectMetadata metaData;
			// A null result marks the source as poisoned, and extraction is skipped.
			ExtractThumbnailInvokeData fr = GetExtractThumbnailInvokeData(sourceId, fileModificationTime, thumbFilesAndSizes, out metaData, ref course);
			ExtractionResult res = fr == null ? ExtractionResult.Poisoned : ExtractThumbnail(fr, extractionMode, ref course);
			// All or nothing: one failed extraction empties the whole list, including sizes that
			// were already current.
			if (res != ExtractionResult.Success)
			{
				// only store meta data (extractionresult) when thumbnail extraction failed
				thumbFiles.Clear();
			}

			// Store anyway result of operation in GMDS
			StoreMetadata(res == ExtractionResult.Poisoned, thumbFiles, metaData, fileModificationTime, sourceId, updateMode);
		}
		return thumbFiles;
	}

	/// <summary>
	/// Gets the current thumbnail paths of the file without modifying GMDS.
	/// </summary>
	/// <param name="sourceId">Source file whose thumbnail path is queried.</param>
	/// <param name="sizes">The sizes of the resulting thumbnail, ordered in descending size (first big thumbnail then small).</param>
	/// <returns>The thumbnails of the file.</returns>
	/// <exception cref="ArgumentNullException">Sizes is <see langword="null"/>.</exception>
	public IEnumerable<IMediaPath> GetThumbnailPaths(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes)
	{
		if (sizes == null)
		{
			throw new ArgumentNullException("sizes");
		}

		// One path per size, in the order given. The path is returned whether or not the file
		// exists, and GMDS is not written.
		IList<IMediaPath> thumbnailFiles = new List<IMediaPath>();
		foreach (ThumbnailSize size in sizes)
		{
			IPropertyKey thumbnailPropertyKey = GetThumbnailPropertyKey(size);
			// if the thumbs not already exists the gmds return a path of the expected location.
			IMediaPath thumbnailFile = Gmds.GetStorageFile(sourceId, thumbnailPropertyKey);
			thumbnailFiles.Add(thumbnailFile);
		}
		return thumbnailFiles;
	}

	/// <summary>
	/// Returns true if the thumbnail updates was possible
	/// </summary>
	public bool ThumbnailsUpdatedFromOutside(MediaObjectId sourceId, DateTime fileModificationTimeUtc)
	{
		// Sizes are processed independently. One locked file sets the result to false, but the
		// remaining sizes are still stamped.
		bool retval = true;

		// The manual read-modify-update of thumbnail folder is not possible in a multithreaded
		// environment ( racing condition => data overwritten ). An atomic update is necessary.
		// So if SetLastWriteTimeUtc failed due to an opened file
		// false is returned, so the caller can repeat the whole process
		foreach (ThumbnailSize thumbnailSize in Enum.GetValues(typeof(ThumbnailSize)))
		{
			// None names no size and is skipped.
			if (thumbnailSize == ThumbnailSize.None)
				continue;

			// A fresh course per size, so flags from one size do not carry over to the next.
			GtnpCourse course = GtnpCourse.None;
			IPropertyKey key;
			IMediaPath thumbMediaPath;
			if (!IsThumbnailAlreadyExtracted(sourceId, thumbnailSize, fileModificationTimeUtc,
				out thumbMediaPath, out key, ref course))
			{
				// either no thumbnail extracted or either the GMDS already knows about a more recent version of the thumbnail
				// don't save time if we're already uptodate or we just inserted a new thumb ourselves

				if (course.HasFlag(GtnpCourse.StoreOrUpdateGmds))
				{
					try
					{
						string filename = thumbMediaPath.FindUri().LocalPath;
						// Enum.GetValues and .HasFlag only since .net 4
						File.SetAttributes(filename, FileAttributes.Normal);
						// Stamping the thumbnail with the file's modification time matters because
						// its last write time is what is read as its age.
						filename.SafeSetLastWriteTimeUtc(fileModificationTimeUtc);
					}
					catch (Exception ex)
					{
						// Only a file held by another process turns into false, so the caller can
						// repeat the process. Any other error propagates.
						if (IsUsedByOtherProcessException(ex))
						{
							retval = false;
						}
						else
						{
							throw;
						}
					}
				}
			}
		}

		return retval;
	}

	/// <summary>
	/// Checks whether a thumbnail is already extracted and up to date.
	/// </summary>
	public override bool IsThumbnailAlreadyExtracted(IMediaObjectId sourceId, ThumbnailSize size,
		DateTime fileModificationTime, out IMediaPath thumbMediaPath, out IPropertyKey key,
		ref GtnpCourse course)
	{
		// MediaObjectId stored by client is by definition i.e. corrected at socket creation i.e. server side!
		var parentSourceId = sourceId as MediaObjectId;
		// thumbMediaPath is always set to the storage location, even when no file exists there, so
		// callers can extract into it.
		bool retval = false;
		key = GetThumbnailPropertyKey(size);
		thumbMediaPath = Gmds.GetStorageFile(parentSourceId, key);

		// When the file is missing, course is left untouched and false is returned. When it
		// exists, course is replaced by the query's flags rather than combined with them.
		if (File.Exists(thumbMediaPath.FindUri().LocalPath))
		{
			// The query is built only for IsThumbnailCurrent. Its course carries the flags that
			// are handed back through course.
			ThumbnailQuery query = new ThumbnailQuery(sourceId, fileModificationTime, size, GmdsUpdate.NoChanges, ThumbnailExtraction.DelayedExtraction);
			query.Course |= GtnpCourse.StoreOrUpdateGmds;

			// The thumbnail's last write time serves as its age. Writers stamp it with the source
			// file's modification time.
			var thumbAge = thumbMediaPath.FindUri().LocalPath.SafeGetLastWriteTimeUtc();
			retval = IsThumbnailCurrent(query, thumbAge);
			course = query.Course;

		}
		return retval;
	}


	/// <summary>
	/// Gets the current thumbnail of the sourcefile and updates GMDS only if outdated
	/// </summary>
	/// <param name="sourceId">Source Id of the file/folder.</param>
	/// <param name="size">The wanted thumbnail size.</param>
	/// <param name="fileModificationTime">
	/// The modification time (UTC) of the <paramref name="sourceId"/> to extract from. Used to determine whether the thumbnail is up-to-date.
	///  A <see cref="DateTimeKind.Local"/> time is converted to UTC.
	///   </param>
	/// <param name="updateMode">The update behaviour. Specifies the action if the current thumbnail does not match file modification time.
	/// A new thumbnail is always needed: <see cref="GmdsUpdate.TrackChanges"/> or <see cref="GmdsUpdate.NoChanges"/> cause a extraction process.
	/// If the thumbnail is not saved, there is no need to update GMDS: <see cref="GmdsUpdate.SmartUpdate"/> is recommended.
	/// </param>
	/// <param name="extractionMode">specifies wether thumbnail extraction result and source path are required immediately</param>
	/// <returns>The path to the thumbnail. The result is <see langword="null"/> if extraction failed.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="sourceId"/> is <see langword="null"/>.</exception>
	/// <remarks>Thumbnail extraction in <see cref="ThumbnailExtraction.DelayedExtraction"/> mode will
	/// not allow to detect invalid thumbnails in GMDS.</remarks>
	public IMediaPath GetThumbnail(MediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction extractionMode)
	{
		GtnpCourse course = GtnpCourse.None;
		return GetThumbnailWithCourseInfo(sourceId, size, fileModificationTime, updateMode, extractionMode, ref course);
	}

	#endregion

	/// <summary>
	/// Converts from enum type to integer.
	/// </summary>
	/// <param name="size">The size to convert.</param>
	/// <returns>enum value as integer.</returns>
	public static int ConvertSize(ThumbnailSize size)
	{
		// Maps a size to its longer edge in pixels; for example, Small160x120 gives 160. None and
		// any other value throw ArgumentOutOfRangeException.
		int retval = 0;
		switch (size)
		{
			case ThumbnailSize.Large320x240:
				retval = thumbnailLargePixel;
				break;
			case ThumbnailSize.Small160x120:
				retval = thumbnailSmallPixel;
				break;
			case ThumbnailSize.Mini80x60:
				retval = thumbnailMiniPixel;
				break;
			case ThumbnailSize.Micro64x48:
				retval = thumbnailMicroPixel;
				break;
			case ThumbnailSize.Nano32x24:
				retval = thumbnailNanoPixel;
				break;
			case ThumbnailSize.Pico16x12:
				retval = thumbnailPicoPixel;
				break;
			default:
				throw new ArgumentOutOfRangeException("size");
		}
		return retval;
	}

	/// <summary>
	/// Maps the path to its object id and redirects to GetThumbnailsWithCourseInfo because the gmds method is GetStorageFile()
	/// </summary>
	/// <param name="sourceFile">Source file to get the thumbnail of.</param>
	/// <param name="fileModificationTime">
	/// The modification time (UTC) of the file to extract from. Used to determine whether the thumbnail is up-to-date. A <see cref="DateTimeKind.Local"/> time is converted to UTC.
	/// </param>
	public IEnumerable<IMediaPath> GetThumbnailsForMediaPath(IMediaPath sourceFile, ThumbnailSize[] sizes, DateTime fileModificationTime,
		GmdsUpdate updateMode, ThumbnailExtraction thumbnailExtractionMode, ref GtnpCourse course)
	{
		if (sourceFile == null)
		{
			throw new ArgumentNullException("sourceFile");
		}
		if (sourceFile.IsDirectory)
		{
			throw new ArgumentException("Must be not a directory", "sourceFile");
		}

		// gmds method GetStorageFile() is using id as param instead of Path => redirect to GetThumbnailsWithCourseInfo()
		MediaObjectId sourceId = PathMapper.GetObjectId(sourceFile);
		return GetThumbnailsWithCourseInfo(sourceId, sizes, fileModificationTime, updateMode, thumbnailExtractionMode, ref course);
	}

	/// <summary>
	/// Replaces GetThunbmnail().  IGlobalThumbnailProvider inherits from 
	/// IThumbnailProviderBase where GetThumbnail() is declared 
	/// but use already implementet GetThumbnailsForMediaPath()
	/// </summary>
	public IMediaPath GetThumbnail(IMediaPath sourceFile, ThumbnailSize size,
										DateTime fileModificationTime, GmdsUpdate updateMode,
										ThumbnailExtraction thumbnailExtractionMode)
	{
		GtnpCourse course = GtnpCourse.None; // will be sum of couses when processing more than one image source
		// A single size goes through the list method. FirstOrDefault yields null when extraction
		// failed, because the list then comes back empty.
		return GetThumbnailsForMediaPath(sourceFile, new[] { size },
							fileModificationTime, updateMode, thumbnailExtractionMode, ref course).FirstOrDefault();
	}

	/// <summary>
	/// Gets one thumbnail of the file via GetThumbnailsForMediaPath() and reports the course flags.
	/// </summary>
	public IMediaPath GetThumbnailWithCourseInfo(IMediaPath sourceFile, ThumbnailSize size,
											DateTime fileModificationTime,
											ThumbnailExtraction thumbnailExtractionMode, ref GtnpCourse course)
	{
		return GetThumbnailsForMediaPath(sourceFile, new[] { size },
							fileModificationTime, GmdsUpdate.None, thumbnailExtractionMode, ref course).FirstOrDefault();
	}


	/// <summary>
	/// Replaces GetThummbnail() method GetThumbnailsForMediaPath(...)
	/// </summary>
	public IMediaPath GetThumbnail(IMediaPath sourceFile, ThumbnailSize size,
										DateTime fileModificationTime,
										ThumbnailExtraction thumbnailExtractionMode)
	{
		GtnpCourse course = GtnpCourse.None;
		return GetThumbnailsForMediaPath(sourceFile, new[] { size },
							fileModificationTime, GmdsUpdate.None, thumbnailExtractionMode, ref course).FirstOrDefault();
	}

	public int ThumbnailSmallPixel { get { return thumbnailSmallPixel; } }
	public int ThumbnailLargePixel { get { return thumbnailLargePixel; } }

	public Stream GetThumbnailStream(IThumbnailQuery query)
	{
		if (query == null)
			throw new ArgumentNullException("query");

		// The query's course goes in and the resulting flags come back, so flags accumulate on the
		// query across calls.
		GtnpCourse course = query.Course;
		Stream thumbnailStream = null;
		// A SourceId that is not a MediaObjectId becomes null here and is rejected with
		// ArgumentNullException. Only FirstSize is used.
		IMediaPath thumbnail = GetThumbnailWithCourseInfo(query.SourceId as MediaObjectId, query.FirstSize, 
			query.FileModificationTimeUtc, query.UpdateMode, query.ExtractionMode, ref course);
		query.Course = course;

		// Returns null when no thumbnail is available. FileMode.Open throws if the file is
		// missing. The caller owns the stream and must close it.
		if (thumbnail != null)
			thumbnailStream = new FileStream(thumbnail.FindUri().LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);

		return thumbnailStream;
	}

	public IEnumerable<Stream> GetThumbnailStreams(IEnumerable<MediaObjectId> sourceIds, ThumbnailQuery query)
	{
		if (sourceIds == null)
			throw new ArgumentNullException("sourceIds");
		if (query == null)
			throw new ArgumentNullException("query");

		List<Stream> thumbnailStreams = new List<Stream>();
		foreach (MediaObjectId sourceId in sourceIds)
		{
			// The same query is reused. SourceId is overwritten on each pass, so it holds the last
			// id afterwards, and Course collects the flags of all sources. Entries may be null for
			// failed sources.
			query.SourceId = sourceId;
			thumbnailStreams.Add(GetThumbnailStream(query));
		}
		return thumbnailStreams;
	}

	public IEnumerable<Stream> GetThumbnailStreams(IThumbnailQuery query)
	{
		ThumbnailQuery tquery = query as ThumbnailQuery;
		if (tquery == null)
			throw new ThumbnailProviderException("tquery");

		List<Stream> thumbnailStreams = new List<Stream>();
		foreach (ThumbnailSize size in tquery.Sizes)
		{
			// Each size gets its own copy of the query. Its flags are ORed back, so the caller's
			// query reports all sizes.
			ThumbnailQuery sizedquery = new ThumbnailQuery(tquery, size);
			thumbnailStreams.Add(GetThumbnailStream(sizedquery));
			tquery.Course |= sizedquery.Course;
		}
		return thumbnailStreams;
	}

	public void PutThumbnail(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, Stream thumbnail)
	{
		throw new NotSupportedException();
	}

	public bool CreateThumbnails(IThumbnailQuery query)
	{
		ThumbnailQuery tquery = query as ThumbnailQuery;
		if (tquery == null)
			throw new ThumbnailProviderException("tquery");
		// The streams are opened only to prove that each thumbnail exists and are closed at once.
		// Any null stream makes the result false.
		IEnumerable<Stream> streams = GetThumbnailStreams(tquery);
		bool success = streams != null && streams.Count() == tquery.Sizes.Count();
		if (streams != null)
		{
			foreach (Stream stream in streams)
			{
				if (stream != null)
					stream.Close();
				else
					success = false;
			}
		}
		return success;
	}

	public void Rename(IMediaPath oldPath, IMediaPath newPath)
	{
		//nothing to do in this implementation
	}

	public void Move(IMediaPath oldPath, IMediaPath newPath)
	{
	}

	public bool LicenseHasChanged()
	{
		// The global thumbnail provider does not know anything about licenses => supposing the answer should always be false
		return false;
	}

	#region IThumbnailProviderBase Members

	public long LastChangeIndex { get; set; }

	public System.Collections.IEnumerable GetChangesBetweenIndexes(long firstIndex, long lastIndex)
	{
		throw new NotSupportedException();
	}

	public IEnumerable<IMediaObjectId> GetChangesBetween(long firstIndex, long lastIndex)
	{
		throw new NotSupportedException();
	}

	#endregion

	#region PRIVATE METHODS

	private void StoreUserThumbnail(IMediaPath sourceFile, string thumbnailFile, ThumbnailSize size, DateTime fileModificationTime)
	{
		IPropertyKey thumbnailPropertyKey = GetThumbnailPropertyKey(size);
		MediaObjectId sourceId = PathMapper.GetObjectId(sourceFile);

		// A null path means GMDS has no thumbnail entry for this modification time yet, so a new
		// entry is created below.
		IMediaPath path = Gmds.GetFile(sourceId, GetThumbnailPropertyKey(size), fileModificationTime);

		bool bNewEntry = (path == null);

		string thumbPath;

		if (path == null)
		{
			IObjectMetadata transientMeta = Gmds.GetMetadata(sourceId, fileModificationTime, new List<IPropertyKey>());
			if (transientMeta == null)
			{
				transientMeta = Gmds.CreateEmptyObjectMetadata();
			}

			path = Gmds.GetStorageFile(sourceId, thumbnailPropertyKey);
			if (path == null)
			{
				throw new ThumbnailProviderException("GetStorageFile returned NULL");
			}

			// The new entry records an empty value, MediaAgent as source and no poisoning. It is
			// stored before the file is copied.
			transientMeta.GeneralMetadata.SetString(thumbnailPropertyKey, string.Empty);
			transientMeta.ExtractionInfo.SetPropertySourceType(thumbnailPropertyKey, PropertySource.MediaAgent);
			transientMeta.ExtractionInfo.IsPoisoned = false;
			transientMeta.ExtractionInfo.FileModificationTime = fileModificationTime;

			Gmds.Store(sourceId, transientMeta);
		}

		thumbPath = GetFileUri(path).LocalPath;

		if (!File.Exists(thumbnailFile))
		{
			throw new ThumbnailProviderException("File does not exist");
		}

		// File.Copy does not create missing folders, so the target folder is prepared first. An
		// existing thumbnail is overwritten.
		CreateDirectory(thumbPath);
		File.Copy(thumbnailFile, thumbPath, true);

		// The last write time is set to the source file's modification time, so the user thumbnail
		// reads as current for that version of the file.
		File.SetAttributes(thumbPath, FileAttributes.Archive);
		thumbPath.SafeSetLastWriteTimeUtc(fileModificationTime);

		// New entries were already stored above, so only existing entries are marked as changed.
		if (!bNewEntry)
		{
			Gmds.SetFileChanged(sourceId, GetThumbnailPropertyKey(size), fileModificationTime, PropertySource.MediaAgent);
		}
	}

	private void ClearUserThumbnail(IMediaPath sourceFile, ThumbnailSize size, DateTime fileModificationTime)
	{
		IPropertyKey thumbnailPropertyKey = GetThumbnailPropertyKey(size);
		MediaObjectId parentMediaSource = PathMapper.GetObjectId(sourceFile);

		IMediaPath path = Gmds.GetFile(parentMediaSource, GetThumbnailPropertyKey(size), fileModificationTime);

		// Clearing needs an existing entry; without one this throws.
		if (path == null)
		{
			throw new ThumbnailProviderException("Thumbnail does not exist");
		}

		CreateDirectory(GetFileUri(path).LocalPath);

		IObjectMetadata transientMetadata;
		GtnpCourse course = GtnpCourse.None;
		// Clearing means extracting the thumbnail anew from the source file into the same path,
		// which overwrites the user picture.
		ExtractionResult res = ExtractThumbnail(
			GetExtractThumbnailInvokeData(parentMediaSource, fileModificationTime, path, size, out transientMetadata, ref course),
			ThumbnailExtraction.DelayedExtraction, ref course);

		if (res != ExtractionResult.Success)
		{
			path = null;
		} else
		{
			StoreMetadataForOneThumb(path.FindUri().LocalPath, fileModificationTime, transientMetadata, thumbnailPropertyKey);
		}

		// Metadata is stored even when extraction failed, along with the poisoned flag.
		StoreMetadataForAllThumbs(parentMediaSource, transientMetadata, res == ExtractionResult.Poisoned, fileModificationTime, GmdsUpdate.None);
	}

	/// <summary>
	/// Thumbnail receiving with options to configure caching.
	/// </summary>
	/// <param name="sourceId">Source Id of the file/folder.</param>
	/// <param name="size">Decide which thumbnail you want.</param>
	/// <param name="fileModificationTime">
	///	The modification time (UTC) of the <paramref name="sourceId"/> to extract from. Used to determine whether the thumbnail is up-to-date. 
	///	A <see cref="DateTimeKind.Local"/> time is converted to UTC.
	/// </param>
	/// <param name="updateMode">The update behavior as in <see cref="GetThumbnail"/>.</param>
	/// <param name="extractionMode">Specifies wether thumbnail extraction result and source path are required immediately.</param>
	/// <exception cref="ArgumentNullException">sourceId is null.</exception>
	/// <returns>The path to the thumbnail. Null if the extraction fails.</returns>
	/// <remarks>Thumbnail extraction in <see cref="ThumbnailExtraction.DelayedExtraction"/> mode will
	/// not allow to detect invalid thumbnails in GMDS.
	/// If course flags set with <paramref name="course"/> are not GtnpCourse.None, they indicate wether thumbnails were extracted anew or reused.
	/// The thumbnail course flags within <paramref name="course"/> are "ORed" with course flags previously set.</remarks>
	public IMediaPath GetThumbnailWithCourseInfo(MediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime,
		GmdsUpdate updateMode, ThumbnailExtraction extractionMode, ref GtnpCourse course)
	{
		if (sourceId == null)
		{
			throw new ArgumentNullException("sourceId");
		}
		if (fileModificationTime.Kind == DateTimeKind.Local)
		{
			fileModificationTime = fileModificationTime.ToUniversalTime();
		}

		IPropertyKey key;
		IMediaPath thumbMediaPath;
		// A current thumbnail is returned as is, without writing GMDS.
		if (IsThumbnailAlreadyExtracted(sourceId, size, fileModificationTime, out thumbMediaPath, out key, ref course))
		{
			return thumbMediaPath;
		}

		IObjectMetadata transientMetadata;
		ExtractThumbnailInvokeData fr =
		GetExtractThumbnailInvokeData(sourceId, fileModificationTime, thumbMediaPath, size,
			out transientMetadata, ref course);
		// Without invoke data, this returns null and writes nothing to GMDS.
		if (fr == null)
			return null;

		// remember the path of the thumbnail
		ExtractionResult res = ExtractThumbnail(fr, extractionMode, ref course);

		if (res != ExtractionResult.Success)
		{
			// path not valid of course, so clear it. GTNP already at client has information about thumb not existing
			thumbMediaPath = null;
		}
		else
		{
			StoreMetadataForOneThumb(thumbMediaPath.FindUri().LocalPath, fileModificationTime, transientMetadata, key);
		}

		// Metadata is stored on success and failure. updateMode decides how GMDS is changed.
		StoreMetadataForAllThumbs(sourceId, transientMetadata, res == ExtractionResult.Poisoned, fileModificationTime, updateMode);

		return thumbMediaPath;
	}

	/// <summary>
	/// Scales the thumbnail to the <paramref name="thumbnailSize"/>.
	/// </summary>
	/// <param name="sourceFile">The thumbnail file to scale.</param>
	/// <param name="thumbnailSize">The desired size.</param>
	/// <returns>Name of the new created scaled thumbnail file.</returns>
	private static string ScaleThumbnail(IMediaPath sourceFile, ThumbnailSize thumbnailSize)
	{
		// GetTempFileName creates an empty file on disk, and the caller deletes it after use.
		string tempJpegFile = Path.GetTempFileName();

		ThumbnailScaler.Scale(ThumbnailProviderBase.GetFileUri(sourceFile).LocalPath, tempJpegFile, ConvertSize(thumbnailSize));

		return tempJpegFile;
	}

	/// <summary>
	/// Deletes the file specified by <paramref name="fileName"/>.
	/// </summary>
	/// <param name="fileName">The name of the file to delete.</param>
	private static void DeleteFile(string fileName)
	{
		if (File.Exists(fileName))
		{
			File.Delete(fileName);
		}
	}

	#endregion

}
#pragma warning restore 1591
}
