/*
 * Edits subtitle style through a view model that it takes from the main window's timeline view
 * model and also uses as its DataContext. Three swatch shapes show the view model's text, outline
 * and shadow colours. They are filled once in the constructor and refreshed afterwards from
 * PropertyChanged, which is subscribed only between Loaded and Unloaded. The font-size combo box
 * accepts at most three characters and raises parsed sizes below 10 to 10 when it loses focus. The
 * restore button queues the view model's reset on the dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DorleRex.Subtitle.ViewModels;

namespace DorleRex.Subtitle.View
{
    /// <summary>
    /// SubtitleProperty.xaml 的交互逻辑
    /// </summary>
    public partial class SubtitleProperty : UserControl
    {
        private ViewModels.SubtitlePropertyViewModel viewModel;
        public SubtitleProperty()
        {
            InitializeComponent();

            // The cast needs the application's main window to exist and be a MainWindow; otherwise
            // win is null and the next line throws.
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            viewModel = win.SubtitleViewModel.TimelineViewModel.SubtitlePropertyViewModel;
            DataContext = viewModel;
            this.Loaded += SubtitleProperty_Loaded;
            this.Unloaded += SubtitleProperty_Unloaded;

            // Each colour value is cast to int and converted by the helper into a media Color for
            // the swatch brush; later changes arrive through ViewModel_PropertyChanged.
            textColorbtn.Fill = new SolidColorBrush(Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.TextColor._color));
            outlineColorbtn.Fill = new SolidColorBrush(Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.OutlineColor._color));
            shadowColorbtn.Fill = new SolidColorBrush(Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.ShadowColor._color));
        }

        private void SubtitleProperty_Unloaded(object sender, RoutedEventArgs e)
        {
            viewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void SubtitleProperty_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is reached through the main window and outlives this control, so the
            // handler is attached on load and detached on unload, and an unloaded control is not
            // kept referenced.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the three colour property names are handled, each by building a new brush for
            // its swatch; any other name is ignored.
            if (e.PropertyName == "TextColor")
            {
                textColorbtn.Fill = new SolidColorBrush(Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.TextColor._color));
            }
            else if (e.PropertyName == "OutlineColor")
            {
                outlineColorbtn.Fill = new SolidColorBrush(Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.OutlineColor._color));

            }
            else if (e.PropertyName == "ShadowColor")
            {
                shadowColorbtn.Fill = new SolidColorBrush(Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.ShadowColor._color));
            }
        }

        private void cmbSelectedFontSize_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = e.OriginalSource as TextBox;
            // The length after input is the current length minus the selection it replaces plus
            // the typed text; e.g. "12" with "2" selected and "5" typed gives 2 - 1 + 1 = 2, which
            // is allowed, while a total above 3 is blocked.
            if (textBox == null ||
                textBox.Text.Length - textBox.SelectedText.Length + e.Text.Length > 3)
            {
                e.Handled = true;
                return;
            }

            string _Text = e.Text;
            for (int _i = 0; _i < _Text.Length; _i++)
            {
                char _c = _Text[_i];
                if (_c >= '0' && _c <= '9')
                    e.Handled = false;
                else
                    e.Handled = true;
            }
        }

        private void cmbSelectedFontSize_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox != null)
            {
                // PART_EditableTextBox is the editable ComboBox's template text box; it is
                // unfocusable while the list is open and made focusable again in DropDownClosed.
                TextBox textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                if (textBox != null)
                    textBox.Focusable = false;
            }
        }

        private void cmbSelectedFontSize_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox != null)
            {
                TextBox textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                if (textBox != null)
                    textBox.Focusable = true;
            }
        }

        private void CmbSelectedFontSize_LostFocus(object sender, RoutedEventArgs e)
        {
            int nSizeValue = 0;
            // Only parseable values below 10 are raised, so "7" becomes "10" while unparseable
            // text is left as typed; UpdateTarget then re-reads ComboBox.Text from its binding
            // source.
            if (int.TryParse(cmbSelectedFontSize.Text, out nSizeValue) && nSizeValue < 10)
            {
                cmbSelectedFontSize.Text = "10";
                var bindingExpression = cmbSelectedFontSize.GetBindingExpression(ComboBox.TextProperty);
                if (bindingExpression != null)
                    bindingExpression.UpdateTarget();
            }
        }

        private void CmbSelectedFontFamily_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the view model from DataContext and does nothing if the DataContext is of
            // another type.
            SubtitlePropertyViewModel viewModel = DataContext as SubtitlePropertyViewModel;
            if (viewModel != null)
            {
                viewModel.UpdateFonts();
            }
        }

        private void RestoreBtn_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the reset to run after this click handler returns rather than
            // inside it.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                viewModel.RestoreProperty();
            }));

        }
    }
}
