/*
 * Fetches a non-shared FrameworkElement for a view mode under the "View" key, and only this
 * assembly can construct it.
 */
using System.Windows;

namespace Elnolin.Sdk.Indexers
{
	public  class ViewIndexer : IndexerBase<FrameworkElement>
	{
		internal ViewIndexer()
		{
			
		}
		protected override System.Windows.FrameworkElement GetInstance(string viewMode)
		{
			return this.GetNonSharedInstance(viewMode, "View");
		}
	}
}
