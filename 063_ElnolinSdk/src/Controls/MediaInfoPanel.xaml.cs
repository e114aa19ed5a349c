/*
 * Code-behind for a WPF panel with two inline editors, one that adds tags to a media item and one
 * that names faces, each pairing a text box with a popup suggestion list. Handlers are registered
 * with handledEventsToo set to true, so they still run when the child controls have already
 * handled the keys or clicks. Loaded binds to the view model's IsItemChanging, hooks mouse presses
 * on every open window and hands the view model a callback that focuses the tag box; Unloaded
 * undoes all three. Text is committed through the view model on Enter or on lost focus, and the
 * last added tag is scrolled into view when the item changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ellemex.Oops;
using Ellemex.Library;

using Ellemex.Library.Helper;
using System.Diagnostics.CodeAnalysis;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Controls
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification="IDisposable is called during Unloaded event.")]
	public partial class MediaInfoPanel : UserControl
	{
		/// <summary>
		/// Text most recently accepted by AddFileTag; it is read once and cleared when
		/// IsItemChanging turns true.
		/// </summary>
		private string lastAddedTag;
		/// <summary>
		/// Created in Loaded and disposed in Unloaded, which also stops its ValueChanged
		/// notifications.
		/// </summary>
		PropertyBinding<bool> isItemChangingBinding;

		public MediaInfoPanel()
		{
			InitializeComponent();

			// The trailing true lets this handler see events already marked handled, such as mouse
			// presses that the TextBox handles internally.
			AddTagTextBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(AddTagTextBox_KeyDown), true);
			AddTagTextBox.AddHandler(TextBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(AddTagTextBox_MouseLeftButtonDown), true);
			SuggestionList.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(SuggestionList_KeyDown), true);
			SuggestionList.AddHandler(TextBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(SuggestionList_MouseLeftButtonDown), true);
			SuggestionList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(SuggestionList_SelectionChanged), true);

			AddFaceTextBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(AddFaceTextBox_KeyDown), true);
			AddFaceTextBox.AddHandler(TextBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(AddFaceTextBox_MouseLeftButtonDown), true);
			NamedPersonListBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(NamedPersonListBox_KeyDown), true);
			NamedPersonListBox.AddHandler(TextBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(NamedPersonListBox_MouseLeftButtonDown), true);
			NamedPersonListBox.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(NamedPersonListBox_SelectionChanged), true);

			this.Loaded += new RoutedEventHandler(Self_Loaded);
			this.Unloaded += new RoutedEventHandler(Self_Unloaded);
		}

		void Self_Unloaded(object sender, RoutedEventArgs e)
		{
            // The null check covers an Unloaded with no matching Loaded, or a second Unloaded.
            if(isItemChangingBinding != null)
            {
                isItemChangingBinding.Dispose();
                isItemChangingBinding = null;
            }
            // New delegate instances still remove the earlier ones because delegate equality
            // compares target and method. Only windows open right now are unhooked, which matches
            // the windows that were open at Loaded.
            foreach (Window w in Application.Current.Windows)
            {
				w.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(Window_PreviewMouseLeftButtonDown);
				w.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(window_PreviewMouseRightButtonDown);
            }
			// Clears the callback so the view model no longer calls into this panel after unload.
			if(ViewModel != null)
				ViewModel.SetCallback(null);
		}

		void Self_Loaded(object sender, RoutedEventArgs e)
		{
			// DataContext must already be set when Loaded fires, because ViewModel is dereferenced
			// here and at SetCallback without a null check.
			isItemChangingBinding = new PropertyBinding<bool>(ViewModel, "IsItemChanging");
			isItemChangingBinding.ValueChanged += new EventHandler<PropertyChangedEventArgs<bool>>(isItemChangingBinder_ValueChanged);
			foreach (Window w in Application.Current.Windows)
            {
				w.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Window_PreviewMouseLeftButtonDown);
				w.PreviewMouseRightButtonDown += new MouseButtonEventHandler(window_PreviewMouseRightButtonDown);
            }
			ViewModel.SetCallback(EditingTagName());
		}

		void window_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Any right or left press in an open window takes focus out of both boxes. A press on
			// a box itself then bubbles to that box's handler, which queues a refocus.
			if (ViewModel != null)
			{
				SetTextBoxFocus(false, AddTagTextBox);
				SetTextBoxFocus(false, AddFaceTextBox);
			}
		}

		void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (ViewModel != null)
			{
				SetTextBoxFocus(false, AddTagTextBox);
				SetTextBoxFocus(false, AddFaceTextBox);
			}
		}

		void isItemChangingBinder_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
		{
			// Acts only when the value turns true while a tag is pending.
			if (e.NewValue == true && !String.IsNullOrEmpty(lastAddedTag))
			{
				int i = ViewModel.GetTagIndex(lastAddedTag);
				// Cleared before the index check, so each added tag gets at most one scroll
				// attempt.
				lastAddedTag = String.Empty;
				if (i >= 0)
				{
					// Assumes every item has the same height. For example, with ActualHeight 200
					// and 10 items, itemHeight is 20; index 3 gives a rect with top 80 and height
					// 20.
					double itemHeight = TagsList.ActualHeight / TagsList.Items.Count;
					double controlWidth = TagsList.ActualWidth;
					TagsList.BringIntoView(new Rect(0, itemHeight * (i + 1), controlWidth, itemHeight));
				}
			}
		}

		IMediaInfoViewModel ViewModel
		{
			// A direct cast: another DataContext type throws InvalidCastException, while null
			// passes through as null.
			get { return (IMediaInfoViewModel)DataContext; }
		}

		private void SetTextBoxFocus(bool isEdit, TextBox textBox)
		{
			if (isEdit)
			{
				// Focus is retried from a worker: sleep 100 ms, then call Focus on the UI thread,
				// and queue another try whenever Focus returns false. Tries stop once the box is
				// no longer visible, for example when it is hidden or the panel is unloaded.
				SimpleTaskThreadPool.QueueUserWorkItem(new Action(delegate
				{
					System.Threading.Thread.Sleep(100);
					Dispatcher.BeginInvoke(new Action(delegate()
					{
						if (!textBox.Focus() && textBox.IsVisible)
						{
							SetTextBoxFocus(isEdit, textBox);
						}
					}));
				}));
			}
			else
			{
				// Disabling the box drops its keyboard focus. It is re-enabled on a later
				// dispatcher pass so that it stays usable.
				textBox.IsEnabled = false;
				Dispatcher.BeginInvoke(new Action(delegate()
				{
					textBox.IsEnabled = true;
				}));
			}
		}

		private Action<object> EditingTagName()
		{
			// The view model passes a boxed bool; true starts refocusing and false takes focus
			// away. Any other argument type throws on the cast.
			return new Action<object>(delegate(object isEdit)
			{
				SetTextBoxFocus((bool)isEdit, AddTagTextBox);
			});
		}

		#region Tag Editor releted code
		void AddTagTextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!AddTagTextBox.IsFocused)
			{
				SetTextBoxFocus(true, AddTagTextBox);
			}
		}

		void AddTagTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// The commit is skipped while the popup is open, so moving into the suggestion list
			// keeps the typed text. Rejected text also stays in the box, because it is only
			// cleared when AddFileTag returns true.
			if (!String.IsNullOrEmpty(AddTagTextBox.Text) && !Popup.IsOpen && ViewModel.AddFileTag(AddTagTextBox.Text))
			{
				lastAddedTag = AddTagTextBox.Text;
				AddTagTextBox.Text = String.Empty;
			}
		}

		void AddTagTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter && !String.IsNullOrEmpty(AddTagTextBox.Text))
			{
				// With a suggestion selected, CloseTagPopup first copies it into the box, so the
				// tag added on the next line is the selected suggestion.
				if (Popup.IsOpen && SuggestionList.SelectedIndex >= 0)
				{
					CloseTagPopup();
				}
				if (ViewModel.AddFileTag(AddTagTextBox.Text))
				{
					lastAddedTag = AddTagTextBox.Text;
					AddTagTextBox.Text = String.Empty;
				}
			}
			else if (Popup.IsOpen)
			{
				if (e.Key == Key.Up)
				{
					// Up stops at index 0; Down increments with no upper check here.
					if (SuggestionList.SelectedIndex > 0)
					{
						SuggestionList.SelectedIndex--;
					}
				}
				else if (e.Key == Key.Down)
				{
					SuggestionList.SelectedIndex++;
				}
			}
		}

		void SuggestionList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				CloseTagPopup();
			}
		}

		void SuggestionList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			CloseTagPopup();
		}

		private void CloseTagPopup()
		{
			// The cast throws if SelectedValue is not a string. With no selection, nothing changes
			// and the popup stays open.
			string selectedText = (string)SuggestionList.SelectedValue;
			if (!string.IsNullOrEmpty(selectedText))
			{
				AddTagTextBox.Text = selectedText;
				AddTagTextBox.SelectAll();
				Popup.IsOpen = false;
				SetTextBoxFocus(true, AddTagTextBox);
			}
		}

		void SuggestionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			String selectedText = SuggestionList.SelectedItem as String;
			if (selectedText != null)
			{
				// The flag is raised before Text is written. Moving through suggestions fills the
				// box without committing a tag.
				ViewModel.IsKeepMatchList = true;
				AddTagTextBox.Text = selectedText;
			}
		}

		#endregion


		#region Face Name Editor related code
		void AddFaceTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// Works like the tag commit, but no name is recorded for scrolling afterwards.
			if (!string.IsNullOrEmpty(AddFaceTextBox.Text) && !facePopup.IsOpen && ViewModel.NameFaces(AddFaceTextBox.Text))
			{
				AddFaceTextBox.Text = String.Empty;
			}
		}

		void AddFaceTextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!AddFaceTextBox.IsFocused)
			{
				SetTextBoxFocus(true, AddFaceTextBox);
			}
		}

		void AddFaceTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter && !String.IsNullOrEmpty(AddFaceTextBox.Text))
			{
				if (facePopup.IsOpen && NamedPersonListBox.SelectedIndex >= 0)
				{
					ClosePersonPopup();
				}
				// As with tags, the box is cleared only when the view model accepts the name.
				if (ViewModel.NameFaces(AddFaceTextBox.Text))
				{
					AddFaceTextBox.Text = String.Empty;
				}
			}
			else if (facePopup.IsOpen)
			{
				if (e.Key == Key.Up)
				{
					if (NamedPersonListBox.SelectedIndex > 0)
					{
						NamedPersonListBox.SelectedIndex--;
					}
				}
				else if (e.Key == Key.Down)
				{
					NamedPersonListBox.SelectedIndex++;
				}
			}
		}

		void NamedPersonListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				ClosePersonPopup();
			}
		}

		void NamedPersonListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ClosePersonPopup();
		}

		private void ClosePersonPopup()
		{
			// Items that are not PersonItemInfo give null, so the popup stays open and nothing
			// changes.
			PersonItemInfo selectedInfo = NamedPersonListBox.SelectedValue as PersonItemInfo;
			if (selectedInfo != null)
			{
				AddFaceTextBox.Text = selectedInfo.PersonName;
				AddFaceTextBox.SelectAll();
				facePopup.IsOpen = false;
				SetTextBoxFocus(true, AddFaceTextBox);
			}
		}

		void NamedPersonListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Shows the selected person's name in the box without naming the faces yet.
			PersonItemInfo selectedInfo = NamedPersonListBox.SelectedItem as PersonItemInfo;
			if (selectedInfo != null)
			{
				ViewModel.IsKeepMatchList = true;
				AddFaceTextBox.Text = selectedInfo.PersonName;
			}
		}
		#endregion
	}
}
