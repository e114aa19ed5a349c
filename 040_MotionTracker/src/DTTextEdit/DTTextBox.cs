using System.Windows.Controls;

namespace DTTextEdit
{
    /// <summary>
    /// The in-place editor of a text effect's text. SetDocumentContent loads the text of the
    /// engine's text effect (NeTextEffect); each edit is written back to it and told to the
    /// handlers registered with RegisterTextUpdate. ToString returns the text.
    /// </summary>
    public class DTTextBox : TextBox
    {
        private DocumentUpdateEventHandler _textUpdate;
        private bool _loading;

        public DTTextBox()
        {
            this.AcceptsReturn = true;
            this.TextChanged += (s, e) =>
            {
                if (_loading)
                    return;
                if (this.NeTextEffect != null)
                    this.NeTextEffect.SetText(this.Text);
                DocumentUpdateEventHandler handler = _textUpdate;
                if (handler != null)
                    handler(this, new DocumentUpdateEventArgs(string.IsNullOrEmpty(this.Text) ? UpdateType.Clear : UpdateType.Replace));
            };
        }

        /// <summary>
        /// The engine's text effect whose text is edited.
        /// </summary>
        public NEEPro.ITextEffect NeTextEffect { get; set; }

        public void RegisterTextUpdate(DocumentUpdateEventHandler handler)
        {
            _textUpdate += handler;
        }

        public void UnRegisterTextUpdate(DocumentUpdateEventHandler handler)
        {
            _textUpdate -= handler;
        }

        /// <summary>
        /// Loads the text effect's text into the editor.
        /// </summary>
        public void SetDocumentContent()
        {
            if (this.NeTextEffect == null)
                return;
            _loading = true;
            try
            {
                this.Text = this.NeTextEffect.GetText() ?? string.Empty;
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Shows the text effect's current text again (with reload) and redraws.
        /// </summary>
        public void Refresh(bool reload)
        {
            if (reload)
                SetDocumentContent();
            InvalidateVisual();
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
