using System.Windows.Input;
using System.Windows.Media;
using Ellemex.Recode.Contracts;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper.TaskGroupsForQuickAccess
{
    /// <summary>
    /// One task of a home view group: its title (from the string table) and the command it runs.
    /// The art is absent, so it has no icon.
    /// </summary>
    internal sealed class HomeViewTask : IHomeViewTask
    {
        public HomeViewTask(string titleKey, ICommand command, bool isLicensed)
        {
            Title = StringLoader.Load(titleKey);
            AutomationID = titleKey;
            Command = command;
            IsLicensed = isLicensed;
        }

        public string Title { get; private set; }

        public string AutomationID { get; private set; }

        public ImageSource Icon
        {
            get { return null; }
        }

        public string IconToolTip
        {
            get { return Title; }
        }

        public ICommand Command { get; private set; }

        public bool IsLicensed { get; private set; }
    }
}
