/*
 * Thumbnail request for one source id. It lists sizes from large to small and also carries a file
 * time kept in UTC, an update mode, an extraction mode and course flags that start at None. Only
 * the array constructor checks its sizes, and the copy constructor keeps another query's settings
 * with a single new size. ComSizes lets COM callers pass an untyped collection, which it converts
 * into Sizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
	[ComVisible(true)]
	[Guid("6C744B05-B91D-4489-8C43-3EC58E2DFCD9")]
	[ComDefaultInterface(typeof(IThumbnailQuery))]
	public class ThumbnailQuery : IThumbnailQuery
	{
		#region Constructors

		/// <summary>
		/// Defaults are Lazy updates, out-of-process extraction and only the Small size. SourceId
		/// stays null, which ToString needs set.
		/// </summary>
		public ThumbnailQuery()
		{
			UpdateMode = GmdsUpdate.Lazy;
			ExtractionMode = ThumbnailExtraction.OutOfProcess;
			Course = GtnpCourse.None;
			Sizes = new ThumbnailSize[] { ThumbnailSize.Small };
		}

		public ThumbnailQuery(IMediaObjectId mediaObjectId, DateTime fileModificationTimeUtc, ThumbnailSize size, GmdsUpdate updateMode = GmdsUpdate.Lazy, ThumbnailExtraction extractionMode = ThumbnailExtraction.OutOfProcess)
		{
			SourceId = mediaObjectId;
			FileModificationTimeUtc = fileModificationTimeUtc;
			// A Local time is converted to UTC. Utc and Unspecified times are kept as given.
			if (FileModificationTimeUtc.Kind == DateTimeKind.Local)
			{
				FileModificationTimeUtc = FileModificationTimeUtc.ToUniversalTime();
			}
			UpdateMode = updateMode;
			ExtractionMode = extractionMode;
			Course = GtnpCourse.None;
			Sizes = new ThumbnailSize[] { size };
		}

		public ThumbnailQuery(MediaObjectId mediaObjectId, DateTime fileModificationTimeUtc, ThumbnailSize[] sizes, GmdsUpdate updateMode, ThumbnailExtraction extractionMode = ThumbnailExtraction.OutOfProcess)
		{
			if (sizes == null)
			{
				throw new ArgumentNullException("sizes");
			}

			// Duplicates are caught first, so {Large, Large} throws here before the order check
			// runs.
			if (sizes.Distinct().Count() != sizes.Length)
			{
				throw new ArgumentException("Sizes must be distinct. They are not.", "sizes");
			}

			// Compares neighbours by their enum values: each must be at least the next, and since
			// duplicates are already gone, strictly larger. Empty and one-element arrays pass.
			for (int index = 0; index < sizes.Length - 1; index++)
			{
				if (sizes[index] < sizes[index + 1])
				{
					throw new ArgumentException("Sizes must be ordered from large to small. They are not.", "sizes");
				}
			}

			SourceId = mediaObjectId;
			FileModificationTimeUtc = fileModificationTimeUtc;
			if (FileModificationTimeUtc.Kind == DateTimeKind.Local)
			{
				FileModificationTimeUtc = FileModificationTimeUtc.ToUniversalTime();
			}
			UpdateMode = updateMode;
			ExtractionMode = extractionMode;
			Course = GtnpCourse.None;
			// The caller's array itself is stored, so later edits to it show through Sizes.
			Sizes = sizes;
		}

		/// <summary>
		/// Copies every setting of other, including Course, and replaces its sizes with just the
		/// one given.
		/// </summary>
		public ThumbnailQuery(ThumbnailQuery other, ThumbnailSize size)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			SourceId = other.SourceId;
			FileModificationTimeUtc = other.FileModificationTimeUtc;
			UpdateMode = other.UpdateMode;
			ExtractionMode = other.ExtractionMode;
			Course = other.Course;
			Sizes = new ThumbnailSize[] { size };
		}

		#endregion

		public IMediaObjectId SourceId { get; set; }

		public IEnumerable<ThumbnailSize> Sizes { get; set; }

		public IEnumerable ComSizes
		{
			get
			{
				return Sizes;
			}
			set
			{
				// Each item is unboxed to ThumbnailSize. A null value leaves Sizes empty, and no
				// order or duplicate check is done here.
				List<ThumbnailSize> sizes = new List<ThumbnailSize>();
				if (value != null)
				{
					foreach (object size in value)
					{
						sizes.Add((ThumbnailSize)size);
					}
				}
				Sizes = sizes;
			}
		}

		public ThumbnailSize FirstSize
		{
			get
			{
				// Enumerable.First throws on an empty Sizes, for example after ComSizes was set to
				// null.
				return Sizes.First();
			}
		}

		public DateTime FileModificationTimeUtc { get; set; }
		public GmdsUpdate UpdateMode { get; set; }
		public ThumbnailExtraction ExtractionMode { get; set; }
		public GtnpCourse Course { get; set; }

		#region Overrides

		public override string ToString()
		{
			// GtnpCourse is a Flags enum, so combined course bits print as a comma-separated list
			// of names after the id.
			return SourceId.ToString() + " " + Course.ToString();
		}

		#endregion
	}
}
