/*
 * Renders a BBCode string as formatted inlines inside an internal TextBlock. Whenever Text
 * changes, the static callback parses the string with BbcodeParser and swaps the TextBlock's
 * inlines for the result. The TextBlock's foreground follows the control's own Foreground, which
 * is looked up from the TextBrush resource.
 */
namespace Ellemex.Duplicate.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using Ellemex.Framework.UXLibrary.Helper.Bbcode;

    /// <summary>
    /// BbcodeExtensionTextBlock.xaml 的交互逻辑
    /// </summary>
    [System.Windows.Markup.ContentProperty("Text")]
    public partial class BbcodeExtensionTextBlock : UserControl
    {
        public BbcodeExtensionTextBlock()
        {
            this.InitializeComponent();

            // The TextBlock is built in code rather than declared. Its Foreground is bound to this
            // control, so restyling the control also recolors the parsed text.
            this.Textblock = new TextBlock();
            var binding = new System.Windows.Data.Binding();
            binding.Source = this;
            binding.Path = new PropertyPath("Foreground");
            this.Textblock.SetBinding(TextBlock.ForegroundProperty, binding);
            this.Textblock.TextWrapping = TextWrapping.Wrap;

            // SetResourceReference keeps the lookup dynamic, so replacing the TextBrush resource
            // later updates the color.
            this.SetResourceReference(Control.ForegroundProperty, "TextBrush");
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(BbcodeExtensionTextBlock), new PropertyMetadata(TextChanged));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        private static readonly DependencyProperty TextblockProperty = DependencyProperty.Register("Textblock", typeof(TextBlock), typeof(BbcodeExtensionTextBlock), new PropertyMetadata());

        private TextBlock Textblock
        {
            get { return (TextBlock)this.GetValue(TextblockProperty); }
            set { this.SetValue(TextblockProperty, value); }
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BbcodeExtensionTextBlock;
            if (control == null)
            {
                return;
            }

            try
            {
                // Parsing happens before Clear, so if Parse throws a BbcodeException the previous
                // inlines stay on screen unchanged.
                IEnumerable<Inline> inlines = Ellemex.Framework.UXLibrary.Helper.Bbcode.BbcodeParser.Parse(control.Text);
                control.Textblock.Inlines.Clear();
                control.Textblock.Inlines.AddRange(inlines);
            }
            catch (BbcodeException)
            {
            }
        }
    }
}
