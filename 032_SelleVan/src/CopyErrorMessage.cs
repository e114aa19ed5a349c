/*
 * Plain data holder pairing a source path and a target path with an error message.
 */
namespace SelleVan
{
    public class CopyErrorMessage
    {
        public string SrcPath { get; set; }
        public string TargetPath { get; set; }
        public string ErrorMsg { get; set; }
    }
}
