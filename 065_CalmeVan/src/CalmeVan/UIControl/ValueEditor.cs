using System.Windows;
using System.Windows.Media;

namespace CalmeVan.UIControl
{
    /// <summary>
    /// The numeric editor of the text property panel: the shared one of the video tools (NVCommon).
    /// </summary>
    public class ValueEditor : SelleVan.Common.ValueEditor
    {
        /// <summary>
        /// True while the in-place text box of the editor's template is taking typed text.
        /// </summary>
        public bool IsTextEditing
        {
            get
            {
                var editor = FindStringEditor(this);
                return editor != null && editor.IsEditing;
            }
        }

        private static StringEditor FindStringEditor(DependencyObject parent)
        {
            for (int n = 0; n < VisualTreeHelper.GetChildrenCount(parent); n++)
            {
                var child = VisualTreeHelper.GetChild(parent, n);
                var editor = child as StringEditor ?? FindStringEditor(child);
                if (editor != null)
                {
                    return editor;
                }
            }
            return null;
        }
    }
}
