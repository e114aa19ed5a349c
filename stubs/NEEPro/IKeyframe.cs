// Stand-in for NEEPro.IKeyframe of the maker's editing engine (COM interop): one tracked box at a frame position.
namespace NEEPro
{
    public interface IKeyframe
    {
        double Pos { get; }

        TLVariant Value { get; }

        IKeyframe Next { get; }
    }
}
