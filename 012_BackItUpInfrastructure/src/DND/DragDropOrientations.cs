/*
 * Flag values for drag-and-drop scrolling and insertion directions; combined members OR them, so
 * WrapVertical is 2 | 4 = 6.
 */
using System;

namespace BackItUp.Infrastructure.DND
{
	[Flags]
	public enum DragDropOrientations
	{
		None = 0,
		HorizontalScroll = 1,
		VerticalScroll = 2,
		HorizontalInsert = 4,
		VerticalInsert = 8,
		BothHorizontal = HorizontalScroll | HorizontalInsert,
		BothVertical = VerticalScroll | VerticalInsert,
		WrapVertical = VerticalScroll | HorizontalInsert,
	}
}
