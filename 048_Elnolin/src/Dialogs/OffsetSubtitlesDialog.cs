/*
 * Lets the user shift subtitle timing, in milliseconds, for the video playback view model taken
 * from the composition container. The static `Show` method opens one dialog modally at a time. It
 * relies on `IsOffsetDialogOpened`, which `Loaded` sets and `Closed` clears, and on the static
 * `offsetDialog` reference that `CloseDialog` uses. Entered text lives in `OffsetText` and is
 * validated against plus or minus the video duration. The Enter key, the repeat buttons, the arrow
 * and plus/minus keys (through `OffsetSubtitleCommand`) and Close all store the offset in
 * `OffsetSubtitleTime`. They also pass its negation to `Controller.OffsetSubtitle` and set
 * `IsSubtitlesOffsetWindowOpen`.
 */
using Ellemex.Library.Extensions;

namespace Elnolin.Dialogs
{
	/// <summary>
	/// Interaction logic for OffsetSubtitlesDialog.xaml
	/// </summary>
	public partial class OffsetSubtitlesDialog : Ellemex.Framework.UXLibrary.Controls.ToolWindow
	{
		/// <summary>
		/// Set by `Show` and cleared in `self_Closed`; it lets `CloseDialog` reach the open
		/// instance from static code.
		/// </summary>
		private static OffsetSubtitlesDialog offsetDialog;

		/// <summary>
		/// Resolved once per instance; the handlers below check it for null before using it.
		/// </summary>
		private ViewModels.VideoPlaybackViewModel videoPlaybackViewModel =
			Sdk.CompositionHelper.Default.Container.GetExportedValue<ViewModels.VideoPlaybackViewModel>();

		/// <summary>
		/// Seeds the text box with the current offset, formatted in the current culture, before the
		/// handlers are attached.
		/// </summary>
		public OffsetSubtitlesDialog(System.Windows.Window owner)
		{
			InitializeComponent();

			if (this.videoPlaybackViewModel != null)
				OffsetText = this.videoPlaybackViewModel.OffsetSubtitleTime.ToString(System.Globalization.CultureInfo.CurrentCulture);

			Owner = owner;

			Loaded += (self_Loaded);
			Closed += (self_Closed);
			KeyDown += (self_KeyDown);
		}

		#region Properties
		/// <summary>
		/// `ValidateTextValue` runs before any value is stored, and a false result makes the
		/// assignment fail with an exception. `OffsetTextBox_TextChanged` checks for this through
		/// the binding's `UpdateSourceError` status.
		/// </summary>
		public static readonly System.Windows.DependencyProperty OffsetTextProperty =
			System.Windows.DependencyProperty.Register("OffsetText", typeof(string), typeof(OffsetSubtitlesDialog),
				new System.Windows.PropertyMetadata(TextChanged),
				new System.Windows.ValidateValueCallback(ValidateTextValue));

		public static bool IsOffsetDialogOpened { get; set; }

		public string OffsetText
		{
			get
			{
				return (string)GetValue(OffsetTextProperty);
			}

			set
			{
				SetValue(OffsetTextProperty, value);
			}
		}

		private static void TextChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Null or empty text is accepted and treated as 0 elsewhere. Otherwise the text must parse
		/// as an `int` within plus or minus the duration in milliseconds. For example, with a 90 s
		/// video, "-90000" passes and "90001" fails. Any text is rejected when no view model is
		/// available.
		/// </summary>
		public static bool ValidateTextValue(object value)
		{
			if (((string)value).IsNullOrEmpty())
				return true;

			ViewModels.VideoPlaybackViewModel videoPlaybackViewModel =
				Sdk.CompositionHelper.Default.Container.GetExportedValue<ViewModels.VideoPlaybackViewModel>();

			if (videoPlaybackViewModel != null)
			{
				System.TimeSpan duration = videoPlaybackViewModel.Controller.Duration;

				if (int.TryParse((string)value, out int newValue) &&
					newValue <= duration.TotalMilliseconds && newValue >= -duration.TotalMilliseconds)
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region Event Handlers
		//Closed
		void self_Closed(object sender, System.EventArgs e)
		{
			// Detaches the handlers and clears the static state, so a later `Show` can open a new
			// dialog.
			Closed -= (self_Closed);
			KeyDown -= (self_KeyDown);

			IsOffsetDialogOpened = false;
			offsetDialog = null;
		}

		//Loaded
		void self_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Runs once: the handler removes itself before activating and focusing the window.
			Loaded -= (self_Loaded);

			Activate();
			Focus();

			IsOffsetDialogOpened = true;
		}

		//KeyDown
		void self_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Enter applies the typed value, with empty text meaning 0. Conversion errors are
			// traced and not rethrown.
			if ((e.Key == System.Windows.Input.Key.Return) && (videoPlaybackViewModel != null))
			{
				try
				{
					if (OffsetText.IsNullOrEmpty())
						videoPlaybackViewModel.OffsetSubtitleTime = 0;
					else
						videoPlaybackViewModel.OffsetSubtitleTime = System.Convert.ToInt32(OffsetText, System.Globalization.CultureInfo.CurrentCulture);
					videoPlaybackViewModel.Controller.OffsetSubtitle(-videoPlaybackViewModel.OffsetSubtitleTime);
					videoPlaybackViewModel.IsSubtitlesOffsetWindowOpen = true;

					CloseButton.Focus();
				}
				catch (System.Exception ex)
				{
					Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
				}
			}
		}

		/// <summary>
		/// Selects the whole text on focus, so typing replaces the old value.
		/// </summary>
		private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			var textBox = sender as System.Windows.Controls.TextBox;

			if (textBox != null)
				textBox.Select(0, textBox.Text.Length);
		}

		/// <summary>
		/// Tells the buttons apart by comparing the original source's `Name` with `Increase` and
		/// `Decrease`, and steps by 500 ms. Empty text is first set to "0". For example, "1200" and
		/// Increase give 1700, which is then pushed to the view model.
		/// </summary>
		private void RepeatButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			int newValue = 0;

			string tagName = (e.OriginalSource as System.Windows.FrameworkElement).Name;

			if (OffsetText.IsNullOrEmpty())
				OffsetText = "0";

			try
			{
				if (tagName == Increase.Name)
				{
					newValue = System.Convert.ToInt32(OffsetText, System.Globalization.CultureInfo.CurrentCulture) + 500;
					OffsetText = newValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (tagName == Decrease.Name)
				{
					newValue = System.Convert.ToInt32(OffsetText, System.Globalization.CultureInfo.CurrentCulture) - 500;
					OffsetText = newValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
				}

				if (videoPlaybackViewModel != null)
				{
					videoPlaybackViewModel.OffsetSubtitleTime = newValue;
					videoPlaybackViewModel.Controller.OffsetSubtitle(-newValue);
					videoPlaybackViewModel.IsSubtitlesOffsetWindowOpen = true;
				}
			}
			catch (System.Exception ex)
			{
				Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
			}
		}

		/// <summary>
		/// Applies the text only when it differs from the stored offset, with empty text counting
		/// as 0. The window closes either way.
		/// </summary>
		private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (videoPlaybackViewModel != null &&
				(OffsetText.IsNullOrEmpty() ? 0 : System.Convert.ToInt32(OffsetText, System.Globalization.CultureInfo.CurrentCulture)) != videoPlaybackViewModel.OffsetSubtitleTime)
			{
				try
				{
					if (OffsetText.IsNullOrEmpty())
						videoPlaybackViewModel.OffsetSubtitleTime = 0;
					else
						videoPlaybackViewModel.OffsetSubtitleTime = System.Convert.ToInt32(OffsetText, System.Globalization.CultureInfo.CurrentCulture);

					videoPlaybackViewModel.Controller.OffsetSubtitle(-videoPlaybackViewModel.OffsetSubtitleTime);
					videoPlaybackViewModel.IsSubtitlesOffsetWindowOpen = true;
				}
				catch (System.Exception ex)
				{
					Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
				}
			}

			Close();
		}

		/// <summary>
		/// Digits, Enter, Delete, Backspace and `OemMinus` reach the text box unchanged. Up, `Add`
		/// and `OemPlus` step by +500, Down and `Subtract` by -500, Right by +1000 and Left by
		/// -1000. Every other key is swallowed. For example, Up with text "300" gives 800.
		/// </summary>
		private void OffsetTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (((e.Key < System.Windows.Input.Key.NumPad0) || (e.Key > System.Windows.Input.Key.NumPad9)) &&
				((e.Key < System.Windows.Input.Key.D0) || (e.Key > System.Windows.Input.Key.D9)) &&
				(e.Key != System.Windows.Input.Key.Return) && (e.Key != System.Windows.Input.Key.Delete) && (e.Key != System.Windows.Input.Key.Back) &&
				(e.Key != System.Windows.Input.Key.OemMinus))
			{
				if ((e.Key == System.Windows.Input.Key.Up) || (e.Key == System.Windows.Input.Key.Add) || (e.Key == System.Windows.Input.Key.OemPlus))
				{
					OffsetSubtitleCommand.Execute(500);
				}
				else if ((e.Key == System.Windows.Input.Key.Down) || (e.Key == System.Windows.Input.Key.OemMinus) || (e.Key == System.Windows.Input.Key.Subtract))
				{
					OffsetSubtitleCommand.Execute(-500);
				}
				else if (e.Key == System.Windows.Input.Key.Right)
				{
					OffsetSubtitleCommand.Execute(1000);
				}
				else if (e.Key == System.Windows.Input.Key.Left)
				{
					OffsetSubtitleCommand.Execute(-1000);
				}
				else
					e.Handled = true;
			}
		}

		/// <summary>
		/// Skipped while the window is still initializing. After a rejected edit, `UpdateTarget`
		/// restores the last accepted `OffsetText`. The caret then moves back one place, to sit
		/// roughly where it was before the rejected character; a caret at 5 ends at 4.
		/// </summary>
		private void OffsetTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			var textBox = sender as System.Windows.Controls.TextBox;

			if (!IsInitialized || (textBox == null))
				return;

			System.Windows.Data.BindingExpression expression = textBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);

			if ((expression != null) && (expression.Status == System.Windows.Data.BindingStatus.UpdateSourceError))
			{
				int start = textBox.SelectionStart;

				expression.UpdateTarget();

				if (start > 1)
					textBox.SelectionStart = start - 1;
				else
					textBox.SelectionStart = 0;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns false without opening anything while a dialog is already open. Otherwise it
		/// throws on a null owner, shows the dialog modally (blocking until it closes) and returns
		/// true.
		/// </summary>
		public static bool Show(System.Windows.Window owner)
		{
			if (IsOffsetDialogOpened)
				return false;

			if (owner == null)
				throw new System.ArgumentNullException("owner");

			offsetDialog = new OffsetSubtitlesDialog(owner) { Owner = owner };

			offsetDialog.ShowDialog();

			return true;
		}

		/// <summary>
		/// Does nothing unless a dialog is both flagged open and referenced.
		/// </summary>
		public static void CloseDialog()
		{
			if (IsOffsetDialogOpened && offsetDialog != null)
				offsetDialog.Close();
		}
		#endregion
		
		#region Commands
		/// <summary>
		/// Each read builds a new command. Execute adds the step to the current value and applies
		/// the result only within plus or minus the duration. For example, with a 60000 ms video,
		/// text "59800" and a step of +500 give 60300, so nothing changes.
		/// </summary>
		public System.Windows.Input.ICommand OffsetSubtitleCommand
		{
			get
			{
				return new Ellemex.Library.GenericCommand()
				{
					CanExecuteCallback = (parameter) => 
					{
						return true;
					},

					ExecuteCallback = (parameter) =>
					{
						int result = System.Convert.ToInt32(parameter, System.Globalization.CultureInfo.CurrentCulture) +
							(OffsetText.IsNullOrEmpty() ? 0 : System.Convert.ToInt32(OffsetText, System.Globalization.CultureInfo.CurrentCulture));

						// Subtitle offset must stay within the video file's playback time.
						if ((-videoPlaybackViewModel.Controller.Duration.TotalMilliseconds <= result) &&
							(result <= videoPlaybackViewModel.Controller.Duration.TotalMilliseconds))
						{
							if (videoPlaybackViewModel != null)
							{
								OffsetText = result.ToString(System.Globalization.CultureInfo.CurrentCulture);
								videoPlaybackViewModel.OffsetSubtitleTime = result;
								videoPlaybackViewModel.Controller.OffsetSubtitle(-result);
								videoPlaybackViewModel.IsSubtitlesOffsetWindowOpen = true;
							}
						}
					}
				};
			}
		}
		#endregion
	}
}
