/*
 * Supplies a ContextMenu for a view mode through GetNonSharedInstance with the "ContextMenu" key.
 */
using System.Windows.Controls;

namespace Elnolin.Sdk.Indexers
{
	public sealed class ContextMenuIndexer : IndexerBase<ContextMenu>
	{
		internal ContextMenuIndexer()
		{
		}

		protected override ContextMenu GetInstance(string viewMode)
		{
			return this.GetNonSharedInstance(viewMode, "ContextMenu");
		}
	}
}
