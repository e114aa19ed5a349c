/*
 * A window defined entirely by its XAML; the code only loads that markup.
 */
using NorveBex.Properties;
using System.Windows;
using System.Windows.Controls;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for FeedbackWindow.xaml
    /// </summary>
    public partial class FeedbackWindow : Window
    {
        public FeedbackWindow()
        {
            InitializeComponent();
        }
    }
}
