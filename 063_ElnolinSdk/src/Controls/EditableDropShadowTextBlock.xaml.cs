/*
 * Implements an in-place text editor that shows text with a hover border and swaps to a text box
 * while editing. Clicking the text block or pressing Return on it sets IsEditing, and
 * OnEditingChanged then shows the input box, hides the border and queues a delayed focus that
 * loads the current value and selects it. Return or Tab commits to BindingToSourceText, using
 * DefaultText when empty; Escape ends editing without committing; a mouse press outside both
 * elements commits through AcceptInputText. TextForegroundHandle runs after each state change so
 * the normal text is hidden only while editing.
 */
namespace Elnolin.Sdk.Controls
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;
	using Ellemex.Library.Helper;

	/// <summary>
	/// EditableDropShadowTextBlock.xaml 的交互逻辑
	/// </summary>
	public partial class EditableDropShadowTextBlock : EditableTextBlockBase
	{
		public EditableDropShadowTextBlock()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Besides toggling the normal text, restores the hover border when editing ends with the
		/// pointer already over the text.
		/// </summary>
		private void TextForegroundHandle()
		{
			if (this.IsEditing)
			{
				this.normalTextHost.Visibility = Visibility.Hidden;
				return;
			}

			this.normalTextHost.Visibility = Visibility.Visible;
			if (this.normalTextHost.IsMouseOver)
			{
				this.border.Visibility = Visibility.Visible;
			}
		}

		private void masterTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.IsEditing = true;
			e.Handled = true;
		}

		private void masterTextBlock_MouseEnter(object sender, MouseEventArgs e)
		{
			// No hover border while editing or disabled.
			if (this.IsEditing || !this.IsEnabled)
			{
				return;
			}

			this.border.Visibility = Visibility.Visible;
		}

		private void masterTextBlock_MouseLeave(object sender, MouseEventArgs e)
		{
			if (this.IsEditing || !this.IsEnabled)
			{
				return;
			}

			this.border.Visibility = Visibility.Collapsed;
		}

		private void masterTextBlock_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.IsEditing = true;
				e.Handled = true;
			}
		}

		private void inputTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (!this.AllowInvalidFileNameChar)
			{
                var textBox = sender as System.Windows.Controls.TextBox;
                var changeArray = new System.Windows.Controls.TextChange[e.Changes.Count];
                e.Changes.CopyTo(changeArray, 0);
                // Only the first change is examined, and if any invalid file-name char appears
                // anywhere in the text, its whole added range is removed: pasting ":" at offset 2
                // into "ab" gives "ab:", which reverts to "ab" with the caret at 2.
                var offset = changeArray[0].Offset;
                if (changeArray[0].AddedLength > 0)
                {
					if (Path.GetInvalidFileNameChars().Any(item => textBox.Text.Contains(item)))
					{
						textBox.Text = textBox.Text.Remove(offset, changeArray[0].AddedLength);
						textBox.Select(offset, 0);
					}
                }
            }
		}

		private void inputTextBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		private void inputTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Tab)
			{
				// Commit path: an empty entry falls back to DefaultText before being copied to
				// BindingToSourceText, then focus moves to the host window, if any.
				if (string.IsNullOrEmpty(this.Text))
				{
					this.Text = this.DefaultText;
				}

				this.BindingToSourceText = this.Text;
				this.IsEditing = false;
				var window = Window.GetWindow(this);
				if (window != null)
				{
					window.Focus();
				}

				this.TextForegroundHandle();
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				// Escape ends editing without writing BindingToSourceText.
				this.IsEditing = false;
				this.TextForegroundHandle();

				e.Handled = true;
			}
		}

		protected override void OnEditingChanged(bool oldValue, bool newValue)
		{
			if (newValue)
			{
				this.SetInputTextboxFocus();
				this.inputTextBox.Visibility = Visibility.Visible;
				this.border.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.inputTextBox.Visibility = Visibility.Collapsed;
			}

			this.TextForegroundHandle();
		}

		protected override void AcceptInputText(MouseButtonEventArgs e)
		{
			// Presses on the box or text block are left to their own handlers; any other press
			// commits an active edit.
			if (IsMouseOverElement(e, this.inputTextBox) || IsMouseOverElement(e, this.masterTextBlock))
			{
				return;
			}

			this.TextForegroundHandle();
			if (!this.IsEditing)
			{
				return;
			}

			if (string.IsNullOrEmpty(this.Text))
			{
				this.Text = this.DefaultText;
			}

			this.BindingToSourceText = this.Text;
			this.IsEditing = false;
			this.TextForegroundHandle();
			// Text is cleared only after its value was committed.
			this.Text = string.Empty;
		}

		private void SetInputTextboxFocus()
		{
			SimpleTaskThreadPool.QueueUserWorkItem(() =>
			{
				// Waits 100 ms on a pool thread, then continues on the UI thread through the
				// dispatcher.
				Thread.Sleep(100);
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					// Does nothing if editing ended during the wait.
					if (!this.IsEditing)
					{
						return;
					}

					// Editing starts from the current BindingToSourceText, or DefaultText when it is empty.
					this.inputTextBox.Text = string.IsNullOrEmpty(this.BindingToSourceText) ? this.DefaultText : this.BindingToSourceText;

					if (this.inputTextBox.Focus())
					{
						this.inputTextBox.SelectAll();
					}
					else
					{
						// A failed Focus repeats the delayed attempt until focus succeeds or
						// editing ends.
						this.SetInputTextboxFocus();
					}
				}));
			});
		}
	}
}
