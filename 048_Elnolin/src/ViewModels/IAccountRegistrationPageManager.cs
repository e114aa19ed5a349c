/*
 * Contract for switching registration pages by mode string, stepping back through a history, and
 * showing or hiding a dialog for a mode.
 */
namespace Elnolin.ViewModels {
	public interface IAccountRegistrationPageManager {
		bool CanSwitchback { get; }
		string ViewMode { get; }
		AccountRegistrationPage CurrentPage { get; }
        bool SwitchTo(string mode, object dataContext, bool rollback, bool keepInHistory);
		bool Switchback();
		void ShowDialog(string mode, object dataContext);
		void HideDialog();
	}
}
