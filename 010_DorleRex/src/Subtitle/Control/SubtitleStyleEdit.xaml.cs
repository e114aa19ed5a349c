/*
 * Implements a numeric spin box: a labelled text box whose int Value is kept between Minimum and
 * Maximum, which default to the full int range. Key filtering lets only digits, editing keys and
 * one minus sign (when Minimum is negative) reach the text. Arrow, plus and minus keys and the two
 * buttons step Value by one with clamping. Typed text is parsed and clamped only when focus leaves
 * the box. If Lable is empty at load time, the label and the unit are both hidden.
 */
using DorleRex.Subtitle.Helper;
using DorleRex.Helper;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Subtitle.Control
{
	/// <summary>
	/// Interaction logic for SubtitleStyleEdit.xaml
	/// </summary>
	public partial class SubtitleStyleEdit : UserControl
	{
		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(int), typeof(SubtitleStyleEdit), new UIPropertyMetadata(Int32.MinValue));

		public int Minimum
		{
			get { return (int)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(int), typeof(SubtitleStyleEdit), new UIPropertyMetadata(Int32.MaxValue));

		public int Maximum
		{
			get { return (int)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public static readonly DependencyProperty LableProperty =
			DependencyProperty.Register("Lable", typeof(String), typeof(SubtitleStyleEdit));

		public string Lable
		{
			get { return (string)GetValue(LableProperty); }
			set { SetValue(LableProperty, value); }
		}

		public static readonly DependencyProperty UnitProperty =
			DependencyProperty.Register("Unit", typeof(String), typeof(SubtitleStyleEdit));

		public string Unit
		{
			get { return (string)GetValue(UnitProperty); }
			set { SetValue(UnitProperty, value); }
		}

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(int), typeof(SubtitleStyleEdit));

		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		public SubtitleStyleEdit()
		{
			InitializeComponent();
			Loaded += SubtitleStyleEdit_Loaded;
		}

		private void SubtitleStyleEdit_Loaded(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(Lable))
			{
				if (FindName("lable") is Label label)
				{
					label.Visibility = Visibility.Collapsed;
				}
				if (FindName("unit") is Label label2)
				{
					label2.Visibility = Visibility.Collapsed;
				}
			}
		}

		private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Empty branches let the key reach the text box; only the branches below act on a key
			// or swallow it.
			if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
				(e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
				e.Key == Key.Delete ||
				e.Key == Key.Back)
			{

			}
			else if (Minimum < 0 && e.Key == Key.OemMinus && !TextBox.Text.Contains("-"))
			{

			}
			else if (e.Key == Key.Enter)
			{
				// Moving focus to the ancestor named bord takes focus from the text box, so
				// TextBox_LostFocus commits the typed text.
				if (FrameworkElementExtension.FindParentFromName("bord", this) is FrameworkElement bord)
				{
					bord.Focus();
				}
			}
			else if (e.Key == Key.Up || e.Key == Key.Add || e.Key == Key.OemPlus || e.Key == Key.Right)
			{
				// Example: with Value 10 and Maximum 10, this gives 11, which is clamped back to
				// 10.
				int value = Value + 1;
				if (value > Maximum)
				{
					value = Maximum;
				}
				else if (value < Minimum)
				{
					value = Minimum;
				}
				Value = value;
				e.Handled = true;
			}
			else if (e.Key == Key.Down || e.Key == Key.OemMinus || e.Key == Key.Subtract || e.Key == Key.Left)
			{
				int value = Value - 1;
				if (value > Maximum)
				{
					value = Maximum;
				}
				else if (value < Minimum)
				{
					value = Minimum;
				}
				Value = value;
				e.Handled = true;
			}
			else
			{
				// Any other key, such as a letter or a decimal point, is swallowed.
				e.Handled = true;
			}
		}

		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{

		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			var value = Value;
			// Text that is not a valid int, such as an empty box, a lone minus or an overflowing
			// number, leaves Value unchanged. If Text is bound, UpdateTarget then rewrites the box
			// from Value.
			SetTextToValue(TextBox.Text);
			TextBox.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
		}

		private void SetTextToValue(string str)
		{
			int value = 0;
			if (int.TryParse(str, out value))
			{
				// Example: with Minimum 0 and Maximum 100, "150" becomes 100 and "-5" becomes 0.
				if (value < Minimum)
				{
					Value = Minimum;
				}
				else if (value > Maximum)
				{
					Value = Maximum;
				}
				else
				{
					Value = value;
				}
			}
		}

		/// <summary>
		/// Same clamped step as the Up-key path; the Down-key path matches Decrease_Click.
		/// </summary>
		private void Increase_Click(object sender, RoutedEventArgs e)
		{
			int value = Value + 1;
			if (value > Maximum)
			{
				value = Maximum;
			}
			else if (value < Minimum)
			{
				value = Minimum;
			}
			Value = value;
		}

		private void Decrease_Click(object sender, RoutedEventArgs e)
		{
			int value = Value - 1;
			if (value > Maximum)
			{
				value = Maximum;
			}
			else if (value < Minimum)
			{
				value = Minimum;
			}
			Value = value;
		}
	}

}
