// Stand-in for NEE.INeVideoFileSrcResizeCtrl of the maker's editing engine (COM interop): the file source's output size and display aspect ratio.
namespace NEE
{
    public interface INeVideoFileSrcResizeCtrl
    {
        bool EnableVideoProc { get; set; }

        uint Width { get; set; }

        uint Height { get; set; }

        uint DisplayARX { get; set; }

        uint DisplayARY { get; set; }
    }
}
