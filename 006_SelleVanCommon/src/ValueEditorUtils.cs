using System.Windows;
using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// Helpers for the commands of <see cref="ValueEditor"/>.
    /// </summary>
    public static class ValueEditorUtils
    {
        public static void ExecuteCommand(RoutedCommand command, IInputElement target, object parameter)
        {
            if (command != null && command.CanExecute(parameter, target))
                command.Execute(parameter, target);
        }
    }
}
