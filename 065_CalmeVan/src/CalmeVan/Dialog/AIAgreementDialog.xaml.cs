using System.Windows;
using System.Windows.Input;

namespace CalmeVan.Dialog
{
    /// <summary>
    /// The notice the user accepts before pictures are first sent to the AI service: OK sets
    /// DialogResult to true; Cancel or closing leaves it false.
    /// </summary>
    public partial class AIAgreementDialog : Window
    {
        public AIAgreementDialog(Window owner)
        {
            InitializeComponent();
            if (owner != null && owner.IsVisible)
            {
                Owner = owner;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
