// Stand-in for NAE.IAEParser of the maker's authoring engine (COM interop): the reader of menu-template files that a template manager applies to a project.
namespace NAE
{
    public interface IAEParser
    {
    }
}
