/*
 * Implements a numeric spin editor whose Value is kept between Minimum and Maximum. Arrow, plus
 * and minus keys in the text box and the increase and decrease buttons each step Value by one and
 * clamp it. Typed text is parsed and clamped only when the text box loses focus. The key handler
 * lets digits, Delete, Backspace and a first minus sign reach the text box and swallows the other
 * keys it does not act on. On Loaded, the label and unit parts are collapsed when no Lable text is
 * set.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorleRex.Helper;
using SIO = System.IO;
using DorleRex.Interop;
namespace DorleRex.Timeline.Control
{
    /// <summary>
    /// Interaction logic for SubtitleStyleEdit.xaml
    /// </summary>
    public partial class SubtitleStyleEdit : UserControl
    {

        #region Values
        /// <summary>
        /// Minimum defaults to int.MinValue and Maximum to int.MaxValue, so an unconfigured control
        /// limits nothing; Value has no metadata and starts at 0.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(SubtitleStyleEdit), new UIPropertyMetadata(int.MinValue));
        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(SubtitleStyleEdit), new UIPropertyMetadata(int.MaxValue));

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty LableProperty = DependencyProperty.Register("Lable", typeof(string), typeof(SubtitleStyleEdit));
        public string Lable
        {
            get { return (string)GetValue(LableProperty); }
            set { SetValue(LableProperty, value); }
        }

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(SubtitleStyleEdit));
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(SubtitleStyleEdit));
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion Value
        #region Method

        #region Initial

        public SubtitleStyleEdit()
        {
            this.InitializeComponent();

            this.Loaded += SubtitleStyleEdit_Loaded;

        }

        /// <summary>
        /// Runs once the XAML tree exists so FindName can resolve the named parts; the unit is
        /// hidden together with the label even when Unit is set.
        /// </summary>
        private void SubtitleStyleEdit_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Lable))
            {
                Label label = FindName("lable") as Label;
                if (label != null)
                {
                    label.Visibility = Visibility.Collapsed;
                }
                Label unit = FindName("unit") as Label;
                if (unit != null)
                {
                    unit.Visibility = Visibility.Collapsed;
                }
            }
        }
        #endregion Initial

        #region Private Method

        #region TextBox Event
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                // 遇到小键盘上的数字，不做处理
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                // 遇到大键盘的数字，不做处理
            }
            else if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // 遇到delete或者回格键时，不做处理
            }
            else if (Minimum < 0 && e.Key == Key.OemMinus && !TextBox.Text.Contains("-"))
            {
                // 遇到负数的负数符号, 如果没有负数符号且最小值为负数才做处理   
            }
            else if (e.Key == Key.Return)
            {
                // 回车时返回到父节点
                FrameworkElement parent = FrameworkElementExtension.FindParentFromName("bord", this);
                // When that element takes focus, the text box loses it and TextBox_LostFocus
                // commits the typed text.
                if (parent != null)
                {
                    parent.Focus();
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Add || e.Key == Key.OemPlus || e.Key == Key.Right)
            {
                // 上方向和+号
                int newValue = Value + 1;
                // Stepping clamps against both bounds, so a Value already below Minimum is raised
                // to Minimum; with Minimum 0, Maximum 10 and Value 10, Up gives 11, which is
                // clamped back to 10.
                if (newValue > Maximum)
                {
                    newValue = Maximum;
                }
                else if (newValue < Minimum)
                {
                    newValue = Minimum;
                }
                Value = newValue;
                // Marking the key handled keeps an arrow or plus key from moving the caret or
                // entering a character.
                e.Handled = true;
            }
            else if (e.Key == Key.Down || e.Key == Key.OemMinus || e.Key == Key.Subtract || e.Key == Key.Left)
            {
                // 下方向和-号
                int newValue = Value - 1;
                if (newValue > Maximum)
                {
                    newValue = Maximum;
                }
                else if (newValue < Minimum)
                {
                    newValue = Minimum;
                }
                Value = newValue;
                e.Handled = true;
            }
            else
            {
                // 这些按键中，忽略之外的按键
                e.Handled = true;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Commits the typed text: it is parsed and clamped into Value, then the Text binding is
        /// refreshed from its source so the box shows the bound value again, replacing text that
        /// failed to parse.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            this.SetTextToValue(this.TextBox.Text);

            var bindingExpression = this.TextBox.GetBindingExpression(TextBox.TextProperty);
            if (bindingExpression != null)
            {
                bindingExpression.UpdateTarget();
            }

          
        }

        /// <summary>
        /// 设置输入文本为最终值
        /// </summary>
        /// <param name="str"></param>
        private void SetTextToValue(string str)
        {
            // Text that is not a whole int, such as "abc" or a number beyond int range, leaves
            // Value unchanged; "25" with Maximum 20 sets 20, and "-5" with Minimum 0 sets 0.
            int parsedValue = 0;
            if (int.TryParse(str, out parsedValue))
            {
                if (parsedValue < Minimum)
                {
                    Value = Minimum;
                }
                else if (parsedValue > Maximum)
                {
                    Value = Maximum;
                }
                else
                {
                    Value = parsedValue;
                }
            }
        }
        #endregion TextBox Event

        #region Button Event
        /// <summary>
        /// Uses the same clamp as the Up key, so repeated clicks stop at Maximum.
        /// </summary>
        private void Increase_Click(object sender, RoutedEventArgs e)
        {
            int newValue = Value + 1;
            if (newValue > Maximum)
            {
                newValue = Maximum;
            }
            else if (newValue < Minimum)
            {
                newValue = Minimum;
            }

            Value = newValue;
        }

        /// <summary>
        /// Mirrors Increase_Click one step down and stops at Minimum.
        /// </summary>
        private void Decrease_Click(object sender, RoutedEventArgs e)
        {
            int newValue = Value - 1;
            if (newValue > Maximum)
            {
                newValue = Maximum;
            }
            else if (newValue < Minimum)
            {
                newValue = Minimum;
            }

            Value = newValue;
        }
        #endregion Button Event
        #endregion Private Method

        #endregion Method

    }
}
