using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace Elnolin.Sdk.Composition
{
    /// <summary>
    ///   Used instead of OrderedComposablePartCatalog because global composition files
    ///   would not be included in the translation process.
    /// </summary>
    [ContentProperty("Items")]
    public class CompositionItemsContainer
    {
        /// <summary>
        /// Read-only reference; callers fill the existing collection, usually from XAML content.
        /// </summary>
        private Collection<FrameworkElement> items = new Collection<FrameworkElement>();
        
        public Collection<FrameworkElement> Items
        {
            get { return this.items; }
        }
    }
}
