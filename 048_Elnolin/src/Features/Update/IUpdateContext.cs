namespace Elnolin.Features.Update
{
	using System;
	using System.Windows.Input;
	using Ellemex.License;

	/// <summary>
	/// What the update feature needs from the application (UpdateContextBase implements it).
	/// </summary>
	public interface IUpdateContext
	{
		Action<IUpdateListenerThread> StartListeningAction { get; }

		bool IsEnabled { get; }

		bool IsUpdateHelpMenuItemAllowed { get; }

		bool IsUpdateOptionTabExtensionAllowed { get; }

		bool IsTaskbarNotifyIconAllowed { get; }

		ICommand CheckForUpdatesCommand { get; }

		IUpdateSettings Settings { get; }

		Action MakeMainWindowVisibleAction { get; }

		EllemexApplicationId AppId { get; }
	}
}
