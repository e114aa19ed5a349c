/*
 * Shows text in which parts wrapped in color tags are painted with the Color brush. On load,
 * ContentText is rendered as is if nothing has been rendered yet. Whenever GroupTitle changes, the
 * inlines are cleared and ContentText is used as a format string with GroupTitle as its argument
 * before being split. ChangeStringColor does the splitting, adding plain runs for text outside the
 * tags and colored runs for text inside.
 */
namespace Ellemex.Duplicate.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    using Ellemex.DuplicateManager;

    /// <summary>
    /// Interaction logic for ColorTextBlock.xaml
    /// </summary>
    public partial class ColorTextBlock : UserControl
    {
        /// <summary>
        /// string start with tag.
        /// </summary>
        private const string startTag = "<color>";

        /// <summary>
        /// string start ends tag.
        /// </summary>
        private const string endTag = "</color>";

        /// <summary>
        /// The content text property object.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty =
            DependencyProperty.Register("ContentText", typeof(string), typeof(ColorTextBlock), new PropertyMetadata(null));

        /// <summary>
        /// The group title property object.
        /// </summary>
        public static readonly DependencyProperty GroupTitleProperty =
            DependencyProperty.Register("GroupTitle", typeof(object), typeof(ColorTextBlock), new PropertyMetadata(new PropertyChangedCallback(UpdateContent)));

        /// <summary>
        ///  The color property object.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Brush), typeof(ColorTextBlock), new PropertyMetadata(null));

        public ColorTextBlock()
        {
            this.InitializeComponent();

            this.Loaded += this.ColorTextBlock_Loaded;
            // GroupTitle changes are routed to the owning instance by UpdateContent.
        }

        /// <summary>
        /// Example: ContentText "Found &lt;color&gt;{0}&lt;/color&gt; items" with GroupTitle "12"
        /// formats to "Found &lt;color&gt;12&lt;/color&gt; items". That renders "Found ", a colored
        /// "12" and " items". A null, non-string or empty GroupTitle, or a null ContentText or
        /// Color, leaves the block empty.
        /// </summary>
        private void ColorTextBlock_ContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!ReferenceEquals(d, this))
            {
                return;
            }

            this.thisTextBlock.Inlines.Clear();
            string temp = string.Empty;
            if (e.NewValue != null && e.NewValue is string && this.ContentText != null)
            {
                if (string.IsNullOrEmpty(e.NewValue.ToString()))
                {
                    return;
                }

                temp = string.Format(this.ContentText, e.NewValue.ToString());
            }

            if (this.Color != null && !string.IsNullOrEmpty(temp))
            {
                this.ChangeStringColor(this.Color, temp, this.thisTextBlock);
            }
        }

        private void ColorTextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            // Skips when a GroupTitle change has already filled the block. This stops the raw
            // ContentText from being added on top of the formatted text, including when Loaded
            // fires again.
            if (this.thisTextBlock.Inlines.Count > 0)
            {
                return;
            }

            if (this.Color != null && !string.IsNullOrEmpty(this.ContentText))
            {
                this.ChangeStringColor(this.Color, this.ContentText, this.thisTextBlock);
            }
        }

        /// <summary>
        /// the text will will be changed.
        /// </summary>
        public string ContentText
        {
            get
            {
                return (string)this.GetValue(ColorTextBlock.ContentTextProperty);
            }

            set
            {
                this.SetValue(ColorTextBlock.ContentTextProperty, value);
            }
        }

        /// <summary>
        /// Static change callback for GroupTitle. It forwards to the instance so the work can use
        /// that instance's ContentText, Color and text block.
        /// </summary>
        private static void UpdateContent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorTextBlock block = d as ColorTextBlock;
            if (block != null)
            {
                block.ColorTextBlock_ContentChanged(d, e);
            }
        }

        /// <summary>
        /// group title property object.
        /// </summary>
        public object GroupTitle
        {
            get
            {
                return this.GetValue(ColorTextBlock.GroupTitleProperty);
            }

            set
            {
                this.SetValue(ColorTextBlock.GroupTitleProperty, value);
            }
        }

        /// <summary>
        /// Get or sets the color.
        /// </summary>
        public Brush Color
        {
            get
            {
                return (Brush)this.GetValue(ColorTextBlock.ColorProperty);
            }

            set
            {
                this.SetValue(ColorTextBlock.ColorProperty, value);
            }
        }

        /// <summary>
        /// The change string color.
        /// </summary>
        private void ChangeStringColor(Brush brush, string s1, TextBlock tb)
        {
            // Both tags must occur somewhere in the string; otherwise the whole string becomes one
            // uncolored run.
            if (!s1.Contains(startTag) || !s1.Contains(endTag))
            {
                //// if the string not filter with start and end tag just add it to textblock
                tb.Inlines.Add(new Run(s1));
                return;
            }
            else
            {
                string tempstring = string.Empty;
                // Each pass consumes the first start tag and the first end tag. For example,
                // "a<color>b</color>c<color>d</color>" yields "a", a colored "b", "c", a colored
                // "d", and an empty tail.
                while (s1.Contains(startTag) && s1.Contains(endTag))
                {
                    try
                    {
                        // 1.遍历<color>标签前面的字符：
                        int index = 0;
                        int len = s1.IndexOf(startTag);
                        string content1 = s1.Substring(index, len);

                        // 2.遍历<color>标签和</color>中的字符：
                        index = s1.IndexOf(startTag) + startTag.Length;
                        len = s1.IndexOf(endTag) - index;
                        string content2 = s1.Substring(index, len);

                        // 3.遍历</color>后面的字符
                        index = s1.IndexOf(endTag) + endTag.Length;
                        len = s1.Length - index;
                        tempstring = s1.Substring(index, len);

                        tb.Inlines.Add(new Run(content1));

                        tb.Inlines.Add(new Run(content2) { Foreground = brush });

                        s1 = tempstring;
                    }
                    catch (Exception ex)
                    {
                        // If the end tag comes before the start tag, the computed length is
                        // negative and Substring throws. The error is traced, and the runs added
                        // so far stay without the remaining text.
                        MHStackTrace.Instance.Trace(ex);
                        return;
                    }
                }

                // add the rest part to textblock.
                tb.Inlines.Add(new Run(tempstring));
            }
        }
    }
}
