/*
 * Fixed frame provider for text items that always shows one of two bundled thumbnail images, a 4:3
 * one for standard and portrait layouts and a 16:9 one for widescreen.
 */
using System;
using SelleVan;

namespace SelleVan.Editing;

internal class TextFrameProvider : FixedFrameProvider
{
	private static readonly Uri normalFrame = new Uri("pack://application:,,,/MTResources;component/Image/TextEffect/thumb_4_3.png");

	private static readonly Uri widescreenFrame = new Uri("pack://application:,,,/MTResources;component/Image/TextEffect/thumb_16_9.png");

	public TextFrameProvider(SourceItem item)
		: base(item, normalFrame, widescreenFrame)
	{
	}
}
