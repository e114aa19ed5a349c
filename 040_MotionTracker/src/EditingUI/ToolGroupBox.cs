using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The timeline's tool bar: a group of tool buttons of which one is selected.
    /// </summary>
    public class ToolGroupBox : ItemsControl
    {
        public static readonly DependencyProperty SelectedToolProperty =
            DependencyProperty.Register("SelectedTool", typeof(ToolButtonValue), typeof(ToolGroupBox),
                new FrameworkPropertyMetadata(ToolButtonValue.Standard, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedToolChanged));

        /// <summary>
        /// Raised when another tool is selected.
        /// </summary>
        public event PropertyChangedCallback SelectToolChanged;

        public ToolButtonValue SelectedTool
        {
            get { return (ToolButtonValue)GetValue(SelectedToolProperty); }
            set { SetValue(SelectedToolProperty, value); }
        }

        private static void OnSelectedToolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolGroupBox box = (ToolGroupBox)d;
            PropertyChangedCallback handler = box.SelectToolChanged;
            if (handler != null)
            {
                handler(box, e);
            }
        }
    }
}
