/*
 * Declares ListView as a ListBox subclass that adds no members.
 */
namespace Elnolin.Sdk.List
{
    public class ListView : ListBox
    {
    }
}
