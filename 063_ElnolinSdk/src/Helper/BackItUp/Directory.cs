/*
 * Empty subclass of Entry that marks an entry as a folder.
 */
namespace Elnolin.Sdk.Helper.BackItUp
{
    public class Directory : Entry
    {
    }
}
