/*
 * Shows and edits subtitle style settings. The constructor binds the control to the main window's
 * subtitle property view model. On Loaded, the control's Tag picks either the subtitle or the
 * translation view model. It then paints the four colour buttons, sets their opacities and
 * subscribes to PropertyChanged so later changes repaint only the affected button. Unloaded
 * removes that subscription. The font-size combo box accepts at most three digits and raises
 * values below 10 to 10 when it loses focus. The font-family combo box reloads fonts when loaded
 * and re-selects its item when opened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using DorleRex.Helper;
using DorleRex.Timeline.ViewModels;
using System.Windows.Input;

namespace DorleRex.Timeline.View
{
    /// <summary>
    /// Interaction logic for SubtitleProperty.xaml
    /// </summary>
    public partial class SubtitleProperty : UserControl
    {
        /// <summary>
        /// Assigned only in SubtitleProperty_Loaded; the Unloaded handler, the PropertyChanged
        /// handler and RestoreBtn_Click all dereference it, so they depend on Loaded having run
        /// first.
        /// </summary>
        private SubtitlePropertyViewModel viewModel;

        public SubtitleProperty()
        {
            InitializeComponent();
            MainWindow mainwin = Application.Current.MainWindow as MainWindow;
			// This is always the subtitle view model; Loaded may replace it with the translation
			// view model depending on Tag.
			DataContext = mainwin.SubtitleViewModel.SubtitleTrack.SubtitlePropertyViewModel;
			// The view model's event is subscribed in Loaded and removed in Unloaded, so the view
			// model's event does not keep pointing at this control after it leaves the visual
			// tree.
			Loaded += SubtitleProperty_Loaded;
			Unloaded += SubtitleProperty_Unloaded;
        }
        
		private void SubtitleProperty_Unloaded(object sender, RoutedEventArgs e)
		{
			viewModel.PropertyChanged -= ViewModel_PropertyChanged;
		}

		private void SubtitleProperty_Loaded(object sender, RoutedEventArgs e)
		{
			MainWindow mainwin = Application.Current.MainWindow as MainWindow;
			// Only the exact string "subtitle" selects the subtitle view model; any other Tag,
			// including null, selects TranslatePropertyViewModel.
			if ((string)Tag == "subtitle")
			{
				viewModel = mainwin.SubtitleViewModel.SubtitleTrack.SubtitlePropertyViewModel;
			}
			else
			{
				viewModel = mainwin.SubtitleViewModel.SubtitleTrack.TranslatePropertyViewModel;
			}
			DataContext = viewModel;
			// Each stored colour's _color value is cast to int and converted by ColorTranslator
			// into a WPF Color, which fills a new brush for the matching button.
			textColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.TextColor._color));
            outlineColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.OutlineColor._color));
            shadowColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.ShadowColor._color));
            backgroundColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.BackgroundColor._color));
            // A button is fully opaque only when the view model is changeable and that colour's
            // own flag is on; otherwise it is dimmed to 0.3. For example, IsChangable true with
            // IsShadowColorEnabled false leaves only the shadow button dimmed.
            textColorbtn.Opacity = viewModel.IsChangable && viewModel.IsTextColorEnabled ? 1 : 0.3;
            outlineColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsOutlineColorEnabled) ? 1 : 0.3;
            shadowColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsShadowColorEnabled) ? 1 : 0.3;
            backgroundColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsBackgroundColorEnabled) ? 1 : 0.3;
			// Subscribing after the initial paint means the handler only has to react to later
			// changes.
			viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Dispatches on the property name: each colour name repaints one button's background.
        /// IsChangable recomputes all four opacities because it enters every button's rule, and
        /// each per-colour flag recomputes only its own button. Any other property name is ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TextColor")
            {
                textColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.TextColor._color));
                return;
            }

            if (e.PropertyName == "OutlineColor")
            {
                outlineColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.OutlineColor._color));
                return;
            }

            if (e.PropertyName == "ShadowColor")
            {
                shadowColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.ShadowColor._color));
                return;
            }

            if (e.PropertyName == "BackgroundColor")
            {
                backgroundColorbtn.Background = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)viewModel.BackgroundColor._color));
                return;
            }
            if (e.PropertyName == "IsChangable")
            {
                textColorbtn.Opacity = viewModel.IsChangable && viewModel.IsTextColorEnabled ? 1 : 0.3;
                outlineColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsOutlineColorEnabled) ? 1 : 0.3;
                shadowColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsShadowColorEnabled) ? 1 : 0.3;
                backgroundColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsBackgroundColorEnabled) ? 1 : 0.3;
                return;
            }
            if (e.PropertyName == "IsTextColorEnabled")
            {
                textColorbtn.Opacity = viewModel.IsChangable && viewModel.IsTextColorEnabled ? 1 : 0.3;
                return;
            }
            if (e.PropertyName == "IsOutlineColorEnabled")
            {
                outlineColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsOutlineColorEnabled) ? 1 : 0.3;
                return;
            }
            if (e.PropertyName == "IsShadowColorEnabled")
            {
                shadowColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsShadowColorEnabled) ? 1 : 0.3;
                return;
            }
            if (e.PropertyName == "IsBackgroundColorEnabled")
            {
                backgroundColorbtn.Opacity = (viewModel.IsChangable && viewModel.IsBackgroundColorEnabled) ? 1 : 0.3;
                return;
            }

        }

        private void cmbSelectedFontSize_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            // Predicts the text length after the input replaces the current selection and rejects
            // it above three characters. For "12" with nothing selected, typing "34" gives 2 - 0 +
            // 2 = 4, which is rejected. With "123" fully selected, typing "9" gives 3 - 3 + 1 = 1,
            // which is allowed. Input from a source that is not a TextBox is always rejected.
            if (textBox == null || textBox.Text.Length - textBox.SelectedText.Length + e.Text.Length > 3)
            {
                e.Handled = true;
                return;
            }
            string text = e.Text;
            // Input passes only if every character is an ASCII digit; the first non-digit marks
            // the event handled and stops the scan.
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if ((c >= '0' && c <= '9'))
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                    break;
                }
            }
        }

        private void cmbSelectedFontSize_DropDownOpened(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox != null)
            {
                // PART_EditableTextBox is the standard template part of an editable ComboBox. It
                // is made unfocusable while the list is open and focusable again in
                // DropDownClosed.
                var tb = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                if (tb != null)
                {
                    tb.Focusable = false;
                }
            }
        }

        private void cmbSelectedFontSize_DropDownClosed(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox != null)
            {
                var tb = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                if (tb != null)
                {
                    tb.Focusable = true;
                }
            }
        }
        private void CmbSelectedFontSize_LostFocus(object sender, RoutedEventArgs e)
        {
            int font = 0;
            // Only text that parses as an integer below 10 is changed, for example "7" becomes
            // "10". Empty or non-numeric text is left as is. The Text binding, if present, is then
            // asked to refresh its target.
            if (int.TryParse(cmbSelectedFontSize.Text, out font) && font < 10)
            {
                cmbSelectedFontSize.Text = "10";
                cmbSelectedFontSize.GetBindingExpression(ComboBox.TextProperty)?.UpdateTarget();
            }
        }

        private void CmbSelectedFontFamily_Loaded(object sender, RoutedEventArgs e)
        {
            // Fonts are refreshed only when the current DataContext is a
            // SubtitlePropertyViewModel.
            if (DataContext is SubtitlePropertyViewModel vm)
            {
                vm.UpdateFonts();
            }
        }

		private void RestoreBtn_Click(object sender, RoutedEventArgs e)
		{
			// The restore is queued on the dispatcher, so it runs after the click handler returns
			// rather than inside it.
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				viewModel.RestoreProperty();
			}));
		}

        private void cmbSelectedFontFamily_DropDownOpened(object sender, EventArgs e)
        {
            // 添加安全性检查
            var comboBox = sender as ComboBox;
            // With no current selection, there is nothing to re-select.
            if (comboBox == null || comboBox.SelectedIndex < 0)
            {
                return;
            }

            // 保存当前索引
            int currentIndex = comboBox.SelectedIndex;

            // 使用 Dispatcher 确保在 UI 线程上执行
            comboBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 先设置为 -1，再设置回原来的值，强制刷新选中状态
                comboBox.SelectedIndex = -1;
                // Assigning the same index again would not register as a change, so clearing to -1
                // first makes selection-changed handlers see the item cleared and then restored.
                comboBox.SelectedIndex = currentIndex;
                // Forces a synchronous layout pass so the restored selection is laid out before
                // the queued work finishes; ContextIdle priority queues this behind the pending
                // work for the opening dropdown.
                comboBox.UpdateLayout();
            }),
            System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
