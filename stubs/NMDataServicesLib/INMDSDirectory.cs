// Stand-in for the COM interface INMDSDirectory of NMDataServicesLib (the data-services engine): a
// directory whose entries are listed by id (here the entry's name).
using NMCoFoundationLib;

namespace NMDataServicesLib
{
    public interface INMDSDirectory
    {
        /// <summary>The ids of the directory's entries (files and subdirectories).</summary>
        INMCFStringEnumerator EnumChildrenIds(int flags);
    }
}
