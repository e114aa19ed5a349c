using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmContracts.Com;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Sizes is exposed to COM through ComSizes as a plain IEnumerable.
    /// </summary>
    [SmmEquivalentComInterface]
    [SmmEquivalentNetParameterAttribute("Sizes", typeof (IEnumerable<ThumbnailSize>))]
    public interface IThumbnailQuery
	{
		/// <summary>
		/// The object whose thumbnails are requested.
		/// </summary>
		IMediaObjectId SourceId { get; set; }
		/// <summary>
		/// If more than one size is included, sizes must be ordered from large to small
		/// </summary>
		IEnumerable<ThumbnailSize> Sizes { get; }
		/// <summary>
		/// Write-only here. Each element is cast to ThumbnailSize.
		/// </summary>
		[SmmNoComMethod]
        IEnumerable ComSizes { set; }
		/// <summary>
		/// The first, and so the largest, requested size.
		/// </summary>
		ThumbnailSize FirstSize { get; }
        DateTime FileModificationTimeUtc { get; set; }
		GmdsUpdate UpdateMode { get; set; }
		ThumbnailExtraction ExtractionMode { get; set; }
		GtnpCourse Course { get; set; }
	}
}
