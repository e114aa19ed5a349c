/*
 * Keeps one shared QuickTags object and passes dragged quick tags to the media-info view model,
 * which it resolves from the composition container on each call.
 */
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using System.Collections;
using System.Collections.Generic;

namespace Elnolin.Sdk.Helper
{
	public static class CommonQuickTags
	{
		private static readonly QuickTags instance = new QuickTags();

		/// <summary>
		/// The quick tags that all quick-tag bars show.
		/// </summary>
		public static QuickTags Instance
		{
			get { return instance; }
		}

		public static void ApplyQuickTagToTargetItem(IEnumerable<IDragSourceTag> tags, IEnumerable items)
		{
			if (tags != null && !items.IsNullOrEmpty())
			{
				// Each name gets a trailing semicolon, so tags "a" and "b" give "a;b;"; a tag list
				// that is non-null but empty still sends an empty string.
				string tag = string.Empty;
				foreach (var qtag in tags)
					tag += qtag.ItemName + ";";
				CompositionHelper.Default.Container.GetExport<IMediaInfoViewModel>().Value.ApplyQuickTag(tag, items);

            }
        }

    }
}
