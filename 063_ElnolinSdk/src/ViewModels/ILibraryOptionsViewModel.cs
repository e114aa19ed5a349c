/*
 * Library options: try adding a folder, apply changes, and read the default sort direction.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface ILibraryOptionsViewModel
    {
        bool TryAddFolder(string folderPath);

        void Apply();

        bool IsDefaultSortingAscending { get; }
    }
}
