namespace Ellemex.Duplicate.Models
{
    /// <summary>
    /// Base of the similar views' models: IsOperating is on while the model works, and the head
    /// bars disable the other tabs meanwhile.
    /// </summary>
    public class SimilarViewModelBase : ModelBase
    {
        private bool isOperating;

        public bool IsOperating
        {
            get { return isOperating; }
            set
            {
                if (isOperating != value)
                {
                    isOperating = value;
                    NotifyPropertyChanged("IsOperating");
                }
            }
        }
    }
}
