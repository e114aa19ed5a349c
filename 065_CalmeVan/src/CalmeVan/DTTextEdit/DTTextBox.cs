using System.Windows.Controls;
using System.Windows.Data;
using CalmeVan.ViewModels;

namespace CalmeVan.DTTextEdit
{
    /// <summary>
    /// The text box that edits a text overlay in place; it tells the registered handlers of every
    /// change and shows the text of the item it edits.
    /// </summary>
    public class DTTextBox : TextBox
    {
        private DocumentUpdateEventHandler textUpdate;

        public DTTextBox()
        {
            this.AcceptsReturn = true;
            this.TextChanged += (s, e) => textUpdate?.Invoke(this, new DocumentUpdateEventArgs());
        }

        public TextPreviewItem TextPreviewItem { get; set; }

        public void RegisterTextUpdate(DocumentUpdateEventHandler handler)
        {
            textUpdate += handler;
        }

        public void UnRegisterTextUpdate(DocumentUpdateEventHandler handler)
        {
            textUpdate -= handler;
        }

        /// <summary>
        /// Fills the box from the edited item's text.
        /// </summary>
        public void SetDocumentContent()
        {
            var source = (object)TextPreviewItem ?? DataContext;
            if (source == null)
                return;
            SetBinding(TextProperty, new Binding("Text") { Source = source, Mode = BindingMode.OneTime });
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
