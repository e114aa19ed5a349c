using System;
using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// A last view whose item is found only once its view has loaded its items. LoadedFunc finds the
	/// item (sets ItemContext) and says whether the view can be selected; when it can't yet, the view
	/// mode is selected (which loads the items) and the item is selected when the view reports
	/// loaded (Attach/DetachLoadedEventHandler).
	/// </summary>
	public abstract class DeferredSimpleLastView : SimpleLastView
	{
		private EventHandler loadedHandler;

		protected DeferredSimpleLastView(IMainViewModel mainView)
			: base(mainView)
		{
		}

		protected abstract Func<bool> LoadedFunc { get; }

		protected abstract void AttachLoadedEventHandler(EventHandler handler);

		protected abstract void DetachLoadedEventHandler(EventHandler handler);

		public override bool TrySelectView(IDictionary<string, object> configuration)
		{
			this.StopWaiting();

			if (this.LoadedFunc() && this.ItemContext != null)
			{
				return base.TrySelectView(configuration);
			}

			this.loadedHandler = (sender, e) =>
			{
				this.StopWaiting();
				if (this.LoadedFunc())
				{
					base.TrySelectView(configuration);
				}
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
