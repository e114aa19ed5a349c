// Stand-in for NEEPro.IMouseCursor of the maker's editing engine (COM interop): the cursor effect, drawn from the mouse events recorded with the screen.
namespace NEEPro
{
    public interface IMouseCursor
    {
        void SetMouseRecordInfo(byte[] recordInfo);
    }
}
