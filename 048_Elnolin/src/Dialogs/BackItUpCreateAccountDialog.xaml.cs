/*
 * A WPF tool window, which MEF creates fresh for each request, collects the details for a new
 * account and closes once the shared account view model reports authentication. On load it focuses
 * the first field and asks its BackItUpAccountViewModel data context to load countries and
 * languages. Password boxes copy their text into ValidationString contexts, and changing the new
 * password empties the confirmation. Closing is cancelled while the model's CanClose is false, and
 * in this code only the authentication handler sets it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
namespace Elnolin.Dialogs
{
	/// <summary>
	/// Interaction logic for BackItUpCreateAccountDialog.xaml
	/// </summary>
	[Export("View.BackItUpCreateAccountDialog", typeof (ToolWindow))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BackItUpCreateAccountDialog : ToolWindow
	{
		public BackItUpCreateAccountDialog()
		{
			Loaded += self_Loaded;
			// The singleton keeps a reference to this window through this handler until
			// self_Closed removes it.
			BIUAccountViewModel.Instance.PropertyChanged += BIUAccountViewModel_PropertyChanged;
			InitializeComponent();
		}

		void self_Loaded(object sender, RoutedEventArgs e)
		{
			FirstElement.Focus();
			var model = DataContext as BackItUpAccountViewModel;
			if(model != null)
				model.LoadCountriesAndLanguages();
		}

		private void Countries_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An entry with an empty key cannot stay selected: picking it at index 0 moves the
			// selection to index 1.
			if(Countries.SelectedItem is System.Collections.Generic.KeyValuePair<string, string> && (string.IsNullOrEmpty(((System.Collections.Generic.KeyValuePair<string, string>)Countries.SelectedItem).Key)))
			{//- In the case we select "Search"
				Countries.SelectedIndex = Countries.SelectedIndex + 1;
			}
		}

		void BIUAccountViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The window reacts only when the IsAuthenticated property (compared ignoring case)
			// has become true.
			if(string.Equals(e.PropertyName, "IsAuthenticated", StringComparison.OrdinalIgnoreCase) && BIUAccountViewModel.Instance.IsAuthenticated)
			{
				var model = DataContext as BackItUpAccountViewModel;
				// CanClose must be set before Close(), otherwise self_Closing would cancel the
				// close.
				if(model != null)
					model.CanClose = true;
				Close();
			}
		}

		void self_Closed(object sender, EventArgs e)
		{
			BIUAccountViewModel.Instance.PropertyChanged -= BIUAccountViewModel_PropertyChanged;
		}

		void self_Closing(object sender, CancelEventArgs e)
		{
			BackItUpAccountViewModel model = DataContext as BackItUpAccountViewModel;
			if(model != null && !model.CanClose)
			{
				e.Cancel = true;
			}
		}

		private void NewPassword_LostFocus(object sender, RoutedEventArgs e)
		{
			ValidationString vs = NewPassword.DataContext as ValidationString;
			if(vs != null)
			{
				// The ValidationString is updated only when its content differs from the box, so
				// unchanged focus changes do not reset the confirmation.
				if(((string.IsNullOrEmpty(vs.Content) && !string.IsNullOrEmpty(NewPassword.Password)) || vs.Content != NewPassword.Password))
				{
					vs.Content = NewPassword.Password;
					//- If the "New" password is changed, the confirmation must be cleared because password does not match anymore
					//- But we need to call the manage of the validation !
					ConfirmPassword.Password = string.Empty;
					ConfirmPassword_LostFocus(ConfirmPassword, e);
				}
			}
		}

		private void ConfirmPassword_LostFocus(object sender, RoutedEventArgs e)
		{
			ValidationString vs = ConfirmPassword.DataContext as ValidationString;
			if(vs != null)
			{
				if(((string.IsNullOrEmpty(vs.Content) && !string.IsNullOrEmpty(ConfirmPassword.Password)) || vs.Content != ConfirmPassword.Password))
				{
					vs.Content = ConfirmPassword.Password;
				}
			}
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			ClearError(sender);
		}

		/// <summary>
		/// Content is only copied on lost focus, but this emptiness flag is updated on every
		/// keystroke.
		/// </summary>
		void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
		{
			ClearError(sender);
			PasswordBox passwordBox = (PasswordBox)sender;
			ValidationString vs = passwordBox.DataContext as ValidationString;
			if (vs != null)
			{
				vs.IsDestinationContentEmpty = string.IsNullOrEmpty(passwordBox.Password);
			}
		}

		/// <summary>
		/// Errors are cleared on whichever ValidationString is the data context of the edited
		/// control, so one helper serves text and password boxes.
		/// </summary>
		static void ClearError(object sender)
		{
			var fc = sender as FrameworkElement;
			if(fc != null)
			{
				var vs = fc.DataContext as ValidationString;
				if(vs != null)
					vs.ClearError();
			}
		}

		private void Countries_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{

			var model = DataContext as BackItUpAccountViewModel;
			if(model != null && model.Countries != null)
			{// Quick Search when focus in combo box
				// Searching starts one item past the current selection, so with index 3 selected
				// the search begins at 4. A non-empty result becomes the model's Country.
				string res = model.Search(model.Countries, e.Text, Countries.SelectedIndex + 1, true);
				if(!string.IsNullOrEmpty(res))
				{
					model.Country = res;
				}
			}
		}

		private void Languages_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{

			var model = DataContext as BackItUpAccountViewModel;
			if(model != null && model.Languages != null)
			{// Quick Search when focus in combo box
				// Same quick search as for countries; a match is written to the model's Language.
				string res = model.Search(model.Languages, e.Text, Languages.SelectedIndex + 1, true);
				if(!string.IsNullOrEmpty(res))
				{
					model.Language = res;
				}
			}
		}
	}
}
