namespace Elnolin.Features.Update
{
	using System;
	using System.ComponentModel.Composition;
	using EllemexUpdate.Interop;

	/// <summary>
	/// The hub's update context: starting to listen asks the update agent for an update check.
	/// </summary>
	[Export(typeof(IUpdateContext))]
	internal class UpdateContext : UpdateContextBase
	{
		[ImportingConstructor]
		public UpdateContext(IUpdateModeObserver updateModeObserver, IUpdateSettings updateSettings)
			: base(updateModeObserver, updateSettings)
		{
		}

		public override Action<IUpdateListenerThread> StartListeningAction
		{
			get { return thread => new AutoUpdateClass().CheckForUpdates(); }
		}
	}
}
