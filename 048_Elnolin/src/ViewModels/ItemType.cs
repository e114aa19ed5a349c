/*
 * Kinds of tag-related list items, with Undefined as the zero default.
 */
namespace Elnolin.ViewModels
{
    public enum ItemType
    {
        Undefined,
        Tag,
        Editable,
        Clear,
        InputTag
    }
}
