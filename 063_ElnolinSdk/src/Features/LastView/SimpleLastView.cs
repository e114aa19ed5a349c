using System;
using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// A last view that is restored by selecting its view mode in the main view, with its item
	/// context when it has one. Name is the contract the view is saved under; Configuration holds
	/// what a subclass needs to find its item again (e.g. a key).
	/// </summary>
	public class SimpleLastView : ILastView
	{
		private readonly Dictionary<string, object> configuration = new Dictionary<string, object>();

		public SimpleLastView(IMainViewModel mainView)
		{
			if (mainView == null)
			{
				throw new ArgumentNullException(nameof(mainView));
			}

			this.MainView = mainView;
			this.NeededPlugins = new string[0];
		}

		protected IMainViewModel MainView { get; private set; }

		public string Name { get; set; }

		public string ViewMode { get; set; }

		public object ItemContext { get; set; }

		public IEnumerable<string> NeededPlugins { get; set; }

		public IDictionary<string, object> Configuration
		{
			get { return this.configuration; }
		}

		public virtual bool TrySelectView(IDictionary<string, object> configuration)
		{
			return this.ItemContext != null
				? this.MainView.TrySelectView(this.ViewMode, this.ItemContext)
				: this.MainView.TrySelectView(this.ViewMode);
		}
	}
}
