// Stand-in for NeTargetSettingsLib.IUserCallback of the maker's target-settings engine (COM interop): the program's abort flag and progress receiver during an analysis.
namespace NeTargetSettingsLib
{
    public interface IUserCallback
    {
        int Abort { get; }

        double Progress { set; }
    }
}
