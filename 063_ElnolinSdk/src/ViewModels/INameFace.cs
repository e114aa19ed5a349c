/*
 * Reports whether renaming is allowed and renames a person, returning a bool.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface INameFace
    {
        bool CanRename { get; }

        bool RenamePerson(string name);
    }
}
