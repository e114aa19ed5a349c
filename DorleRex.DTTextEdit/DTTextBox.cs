using System.Windows.Controls;
using System.Windows.Data;

namespace DorleRex.DTTextEdit
{
    /// <summary>
    /// The in-place subtitle text editor. It edits the Text of the subtitle entry it is given and tells
    /// the handlers registered with RegisterTextUpdate of every change; ToString returns the text.
    /// </summary>
    public class DTTextBox : TextBox
    {
        private DocumentUpdateEventHandler textUpdate;

        public DTTextBox()
        {
            this.AcceptsReturn = true;
            this.TextChanged += (s, e) =>
            {
                this.textUpdate?.Invoke(this, new DocumentUpdateEventArgs(string.IsNullOrEmpty(this.Text) ? UpdateType.Clear : UpdateType.Replace));
            };
        }

        /// <summary>
        /// The subtitle entry being edited; its Text is the document.
        /// </summary>
        public object SubtitleItem { get; set; }

        public void RegisterTextUpdate(DocumentUpdateEventHandler handler)
        {
            this.textUpdate += handler;
        }

        public void UnRegisterTextUpdate(DocumentUpdateEventHandler handler)
        {
            this.textUpdate -= handler;
        }

        /// <summary>
        /// Loads the entry's text (the SubtitleItem, else the DataContext) into the editor.
        /// </summary>
        public void SetDocumentContent()
        {
            var source = this.SubtitleItem ?? this.DataContext;
            if (source == null)
                return;
            this.SetBinding(TextProperty, new Binding("Text") { Source = source, Mode = BindingMode.OneTime });
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
