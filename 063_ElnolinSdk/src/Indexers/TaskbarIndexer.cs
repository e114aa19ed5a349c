/*
 * Fetches a non-shared FrameworkElement for a view mode under the "Taskbar" key, and only this
 * assembly can construct it.
 */
using System.Windows;

namespace Elnolin.Sdk.Indexers
{
	public class TaskbarIndexer : IndexerBase<FrameworkElement>
	{
		internal TaskbarIndexer()
		{
			
		}
		protected override FrameworkElement GetInstance(string viewMode)
		{
			return this.GetNonSharedInstance(viewMode, "Taskbar");
		}
	}
}
