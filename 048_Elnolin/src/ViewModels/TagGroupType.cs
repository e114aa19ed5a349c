/*
 * Kinds of tag groups, with Face as the zero default.
 */
namespace Elnolin.ViewModels
{
    public enum TagGroupType
    {
        Face,
        SceneTag,
        Place,
        UserTag,
        Album,
        Folder
    }
}
