/*
 * Modal Yes/No/Cancel prompt whose result is read from MessageBoxResult after it closes. The Show
 * flags are set before InitializeComponent and drive button visibility through the window's own
 * DataContext.
 */
using System.Windows;
using System.Windows.Input;

namespace CalmeVan
{
	/// <summary>
	/// Interaction logic for SaveConfirmDialog.xaml
	/// </summary>
	public partial class SaveConfirmDialog : Window
	{
		public System.Windows.MessageBoxResult MessageBoxResult { get; private set; }

		public bool ShowYes { get; set; }
		public bool ShowNo { get; set; }
		public bool ShowCancel { get; set; }

		public SaveConfirmDialog(MessageBoxButtons buttons)
		{
			this.DataContext = this;
			ShowYes = true;
			ShowNo = true;
			// Only YesNoCancel reveals Cancel; any other value shows Yes and No alone, because
			// ShowCancel keeps its default of false.
			if(buttons == MessageBoxButtons.YesNoCancel)
			{
				ShowCancel = true;
			}
			InitializeComponent();
		}

		/// <summary>
		/// The parameterless form shows all three buttons, the same as YesNoCancel.
		/// </summary>
		public SaveConfirmDialog()
		{
			this.DataContext = this;
			ShowYes = true;
			ShowNo = true;
			ShowCancel = true;
			InitializeComponent();
		}

		private void btnYes_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = System.Windows.MessageBoxResult.Yes;
			this.Close();
		}
		private void btnNo_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = System.Windows.MessageBoxResult.No;
			this.Close();
		}
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = System.Windows.MessageBoxResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Closing here leaves MessageBoxResult at its default None, which is distinct from Cancel.
		/// </summary>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void TitleBar_MouseMove(object sender, MouseEventArgs e)
		{
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
		}
    }
}
