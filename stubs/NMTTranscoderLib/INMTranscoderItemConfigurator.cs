// Stand-in for the NMT transcoder COM library: an item (source file, title, stream) with its
// options and sub items.
namespace NMTTranscoderLib
{
    public interface INMTranscoderItemConfigurator
    {
        INMTranscoderOptions GetItemOptions();

        int GetChildItemCount();

        string GetChildItemId(int index);

        INMTranscoderItemConfigurator GetChildItemConfigurator(string itemId);

        INMMetaInformation GetItemMetaInformation();

        /// <summary>
        /// The source configurator of the given id (files, a video DVD); null when the item has none.
        /// </summary>
        object GetSourceConfigurator(string configuratorId);
    }
}
