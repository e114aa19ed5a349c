// Stand-in for the COM interface INMDSDirEntrySourceInfo of NMDataServicesLib (the data-services
// engine): where a directory entry comes from.
namespace NMDataServicesLib
{
    public interface INMDSDirEntrySourceInfo
    {
        /// <summary>The entry's URI as a string.</summary>
        string GetUri();
    }
}
