// Stand-in for WPF's FrameworkPropertyMetadata (PresentationFramework): property metadata with a default value,
// over PresentationCore's UIPropertyMetadata.
namespace System.Windows
{
    public class FrameworkPropertyMetadata : UIPropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue)
            : base(defaultValue)
        {
        }
    }
}
