using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface IItemRating
    {
        /// <summary>
        /// If an item is rated, the rating ranges from 1 to 5, otherwise the rating shall be 0
        /// </summary>
        double Rating { get; set; }

        /// <summary>
        /// True, if rating is supported by the File
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Execute when user change rating
        /// The parameter of the command is the new rating
        /// </summary>
        ICommand ChangeRatingCommand { get; set; }
    }
}
