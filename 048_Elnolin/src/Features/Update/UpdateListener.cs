namespace Elnolin.Features.Update
{
	using System.ComponentModel.Composition;

	/// <summary>
	/// Listens to the update agent on behalf of UpdateListenerHost: when the update context is enabled (licence and update
	/// mode), it runs the context's start action.
	/// </summary>
	[Export(typeof(IUpdateListener))]
	internal class UpdateListener : IUpdateListener, IUpdateListenerThread
	{
		private readonly IUpdateContext updateContext;

		[ImportingConstructor]
		public UpdateListener(IUpdateContext updateContext)
		{
			this.updateContext = updateContext;
		}

		public void StartListening()
		{
			if (this.updateContext.IsEnabled)
			{
				this.updateContext.StartListeningAction(this);
			}
		}
	}
}
