using System;
using System.Collections.Generic;
using System.Collections;
using Ellemex.Framework.SmmContracts.Com;

namespace Ellemex.Framework.SmmContracts
{
    [SmmEquivalentComInterface]
	public interface IThumbnailProvider
	{
		[SmmNoComMethod]
		IEnumerable<SmmThumbnail> GetImdsThumbnails(IEnumerable<IThumbnailQuery> queries);
		
		bool EnableExtraction(Object sender, Boolean isExtractionAllowed);

		#if CODE_ANALYSIS
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Event")]
		#endif
		event EventHandler<IsExtractionAllowedEventArgs> IsExtractionAllowed;
	}
}
