/*
 * Declares an empty view-model class with no members or behavior.
 */
namespace MiniHub.ViewModels
{
    public class ClearAllSelectedTagsItemViewModel
    {

    }
}
