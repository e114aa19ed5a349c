/*
 * Hosts a user control that switches between a text attachment and a clip-art attachment through
 * AttachmentMode, which starts as Text.
 */
using CalmeVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace CalmeVan.UIControl
{
    public enum AttachmentMode
    {
        Text, // 文字
        ClipArt // 剪贴画
    }

    /// <summary>
    /// TextAndClipArt.xaml 的交互逻辑
    /// </summary>
    public partial class TextAndClipArt : UserControl
    {
        public static readonly DependencyProperty AttachmentModeProperty
            = DependencyProperty.Register("AttachmentMode",
                typeof(AttachmentMode),
                typeof(TextAndClipArt),
                new UIPropertyMetadata(AttachmentMode.Text, null));

        public AttachmentMode AttachmentMode
        {
            get { return (AttachmentMode)GetValue(AttachmentModeProperty); }
            set { SetValue(AttachmentModeProperty, value); }
        }

        public TextAndClipArt()
        {
            // DataContext is set to the control itself before InitializeComponent, so bindings in
            // its XAML resolve against its own properties, such as AttachmentMode.
            this.DataContext = this;
            InitializeComponent();
        }

    }
}
