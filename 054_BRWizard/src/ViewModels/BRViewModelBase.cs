using Ellemex.Library;

namespace BRWizard.ViewModels
{
    /// <summary>
    /// The base of the wizard's view models: whether a backup or restore is running.
    /// </summary>
    public class BRViewModelBase : NotifyPropertyChangedImplementation
    {
        private bool isOperating;

        public bool IsOperating
        {
            get
            {
                return isOperating;
            }
            protected set
            {
                if (isOperating != value)
                {
                    isOperating = value;
                    ReportPropertyChanged("IsOperating");
                }
            }
        }
    }
}
