using System;
using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// A content last view whose item is known only once its view has loaded: the view is selected
	/// at once, and the item and content view mode when the derived class reports the load.
	/// </summary>
	public abstract class DeferredContentLastView : ContentLastView
	{
		private EventHandler loadedHandler;

		protected DeferredContentLastView(IMainViewModel mainView)
			: base(mainView)
		{
		}

		protected abstract void AttachLoadedEventHandler(EventHandler handler);

		protected abstract void DetachLoadedEventHandler(EventHandler handler);

		public override bool TrySelectView(IDictionary<string, object> configuration)
		{
			this.StopWaiting();

			this.loadedHandler = (sender, e) =>
			{
				this.StopWaiting();
				base.TrySelectView(configuration);
			};
			this.AttachLoadedEventHandler(this.loadedHandler);

			return this.MainView.TrySelectView(this.ViewMode);
		}

		private void StopWaiting()
		{
			if (this.loadedHandler != null)
			{
				this.DetachLoadedEventHandler(this.loadedHandler);
				this.loadedHandler = null;
			}
		}
	}
}
