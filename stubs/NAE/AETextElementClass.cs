// Stand-in for NAE.AETextElementClass of the maker's authoring engine (COM interop): a text element held in memory.
namespace NAE
{
    public class AETextElementClass : IAETextElement
    {
        public _AEObjectClass Class
        {
            get { return _AEObjectClass.AE_OBJC_TEXT_ELEMENT; }
        }

        public string Name { get; set; }
    }
}
