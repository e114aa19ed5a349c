/*
 * A UserControl that turns BBCode text into formatted inlines. Each change of Text runs
 * TextChanged, which parses the string with BbcodeParser and replaces the inlines of a TextBlock
 * that the constructor creates and keeps in a private dependency property. That TextBlock wraps
 * its text and gets its foreground by binding from this control, whose own foreground follows the
 * TextBrush resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Controls
{
    [System.Windows.Markup.ContentProperty("Text")]
    public partial class BbcodeTextBlock : UserControl
    {
        public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(BbcodeTextBlock), new PropertyMetadata(TextChanged));

        private static readonly DependencyProperty TextblockProperty =
            DependencyProperty.Register("Textblock", typeof(TextBlock), typeof(BbcodeTextBlock), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private TextBlock Textblock
        {
            get { return (TextBlock)GetValue(TextblockProperty); }
            set { SetValue(TextblockProperty, value); }
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bbcodeTextBlock = d as BbcodeTextBlock;
            if (bbcodeTextBlock == null)
                return;
            try
            {
                // Parsing happens before Clear, so when BbcodeParser throws a BbcodeException the
                // previous inlines stay shown and the error is only logged.
                var inlines = BbcodeParser.Parse(bbcodeTextBlock.Text);
                bbcodeTextBlock.Textblock.Inlines.Clear();
                bbcodeTextBlock.Textblock.Inlines.AddRange(inlines);
            }
            catch (BbcodeException ex)
            {
                Logger.Error(ex);
            }
        }

        public BbcodeTextBlock()
        {
            InitializeComponent();

            Textblock = new TextBlock();

            // Bind the foregound of our internal textblock to our forground
            var binding = new Binding();
            binding.Source = this;
            binding.Path = new PropertyPath("Foreground");
            Textblock.SetBinding(TextBlock.ForegroundProperty, binding);

            Textblock.TextWrapping = TextWrapping.Wrap;

            // This is a dynamic resource reference, so this control's foreground follows later
            // changes to TextBrush, and through the binding so does the inner TextBlock's.
            SetResourceReference(ForegroundProperty, "TextBrush");
        }
    }
}
