/*
 * Home view task contract: display title, automation id, icon with tooltip, command to run and
 * license flag.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace Ellemex.Recode.Contracts
{
    public interface IHomeViewTask
    {
        string Title { get; }

        string AutomationID { get; }

        ImageSource Icon { get; }

        string IconToolTip { get; }

        ICommand Command { get; }

        bool IsLicensed { get; }
    }
}
