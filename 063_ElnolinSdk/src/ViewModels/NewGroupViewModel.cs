/*
 * Exposes a settable command for creating a new group, and always reports that the add-to action
 * applies to it.
 */
using System.Windows.Input;
using Ellemex.Framework.SmmContracts.Player;
using Ellemex.MediaLibrary;
using Ellemex.Player;
using Ellemex.UI;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Sdk.ViewModels
{
    public class NewGroupViewModel : ViewModelBase, IAddToApplicable
    {
        public ICommand CreateNewGroupCommand { get; set; }

        public bool CanApplyAddTo
        {
            get { return true; }
        }
    }
}
