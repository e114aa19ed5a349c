// Stand-in for NAE.AEParserClass of the maker's authoring engine (COM interop): the template-file reader.
namespace NAE
{
    public class AEParserClass : IAEParser
    {
    }
}
