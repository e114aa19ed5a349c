// Stand-in for the COM interface INMDSDirEntryBasicInfo of NMDataServicesLib (the data-services
// engine): the size, attributes and times of the directory entry behind a URI.
namespace NMDataServicesLib
{
    public interface INMDSDirEntryBasicInfo
    {
        /// <summary>The entry's EnumNMDSDirEntryAttr bits.</summary>
        int GetAttributes();

        NMDSInt64 GetFileSize();

        void GetFileTimes(out NMDSTimeStamp creationTime, out NMDSTimeStamp lastWriteTime, out NMDSTimeStamp lastAccessTime);
    }
}
