/*
 * Plain data holder pairing an ExportType with title, description and image path text.
 */
namespace SelleVan
{
    public class ExportTypeItem
    {
        public ExportType Type;
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImagePath { get; set; }
    }
}
