/*
 * Group that ITaskbarItem reports; None, 0, is an unset value's default.
 */
namespace Elnolin.Sdk.Composition
{
    public enum Category : int
    {
        None = 0,
        Edit = 1,
        Play = 2,
        New = 3,
        More = 4
    }
}
