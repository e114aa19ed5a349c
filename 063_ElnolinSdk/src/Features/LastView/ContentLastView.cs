using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// A last view shown as content inside another view: TargetView (the view model of ViewMode) is
	/// set to show ContentViewMode before the view is selected.
	/// </summary>
	public class ContentLastView : SimpleLastView
	{
		public ContentLastView(IMainViewModel mainView)
			: base(mainView)
		{
		}

		public MainViewModelBase TargetView { get; set; }

		public string ContentViewMode { get; set; }

		public override bool TrySelectView(IDictionary<string, object> configuration)
		{
			if (this.TargetView != null && this.ContentViewMode != null)
			{
				this.TargetView.ContentViewMode = this.ContentViewMode;
			}

			return base.TrySelectView(configuration);
		}
	}
}
