/*
 * A drop target checks and performs a drop at an insertion index.
 */
using System.Windows;

namespace BackItUp.Infrastructure.DND
{
	public interface IDropTarget
	{
		bool CanDrop(DragEventArgs e, int insertionIndex);

		void Drop(DragEventArgs e, int insertionIndex);
	}
}
