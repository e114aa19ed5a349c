/*
 * Backs a folder-picking tool window whose tree list is driven by a BrowserViewModel taken from
 * the layout root's DataContext. The constructor hands the list to that view model, and the
 * Filter, SelectedPath setter and ShowNewFolderButton properties pass their values through to it.
 * Selection changes keep IsValidSelection in step with SelectedPath, and OK relies on that path
 * being non-null before it closes the window. Closing the window calls OnStop on the view model
 * found under the "Browser" resource.
 */
namespace Ellemex.Framework.Picker
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Input;
	using Ellemex.Framework.Picker.ViewModels;
	using Ellemex.Framework.Toolkit;
	using Ellemex.Framework.Toolkit.TreeProvider;
	using Ellemex.Framework.UXLibrary.Controls;

	/// <summary>
	/// Interaction logic for TreePicker.xaml
	/// </summary>
	public partial class TreePicker : ToolWindow
	{
		/// <summary>
		/// Kept only so the Filter getter can return it; the value that takes effect is the copy
		/// pushed into the view model.
		/// </summary>
		private INodeFilter filter;

		public static readonly DependencyProperty IsValidSelectionProperty = DependencyProperty.Register(
			"IsValidSelection", typeof(bool), typeof(TreePicker));

		public TreePicker()
		{
			this.InitializeComponent();

			this.Title = "Select folder";

			// The view model must exist before FolderTree is assigned, because its SelectFolder
			// and related members work through this list.
			var viewModel = (BrowserViewModel)this.layoutRoot.DataContext;
			viewModel.FolderTree = this.FolderTree;

			this.FolderTree.Focus();
		}

		private void FolderTree_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Keeps the newly selected item visible.
			this.FolderTree.ScrollIntoView(this.FolderTree.SelectedItem);

			// A selected item without a data model or URI counts as no selection, so
			// IsValidSelection becomes false.
			this.IsValidSelection = SelectedPath != null;
		}

		// Toggle the expanded state for a double-click only if it occurs in the label of an item container.
		private void fileSystemTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var selectedItem = this.FolderTree.SelectedItem as FolderItemViewModel;
			if (selectedItem != null)
			{
				// The toggle happens only when the selected item's own container is under the
				// mouse, so a double-click elsewhere in the list leaves the expansion alone.
				var container = this.FolderTree.ItemContainerGenerator.ContainerFromItem(selectedItem) as UIElement;
				if (container != null && container.IsMouseOver)
				{
					selectedItem.IsExpanded = !selectedItem.IsExpanded;
				}
			}
		}

		private void FolderTree_KeyDown(object sender, KeyEventArgs e)
		{
			var selectedItem = this.FolderTree.SelectedItem as FolderItemViewModel;
			if (selectedItem != null)
			{
				// Marking the key handled stops the list from treating Left and Right as its own
				// navigation keys.
				if (e.Key == Key.Left)
				{
					selectedItem.IsExpanded = false;
					e.Handled = true;
				}
				else if (e.Key == Key.Right)
				{
					selectedItem.IsExpanded = true;
					e.Handled = true;
				}
			}
		}

		private void OnOkBtn(object sender, RoutedEventArgs e)
		{
			// This handler expects SelectedPath to be non-null whenever it runs, and throws
			// otherwise.
			if (SelectedPath == null)
			{
				throw new FrameworkException("Ok button must be disabled");
			}

			// DialogResult is only set for a window shown with ShowDialog; for a modeless window
			// the OK button just closes it.
			if (this.IsModal)
			{
				DialogResult = true;
			}

			Close();
		}

		public bool IsModal
		{
			get
			{
				// Reads the framework's private "_showingAsDialog" field of Window by reflection;
				// if the field is missing or cannot be read, the error is logged and the window is
				// reported as not modal.
				Type type = typeof(Window);
				FieldInfo fieldInfo = type.GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
				if (fieldInfo == null)
				{
					Logger.Error("Window field _showingAsDialog is not available, IsModal is returning false");
					return false;
				}

				try
				{
					return (bool)fieldInfo.GetValue(this);
				}
				catch (TargetException te)
				{
					Logger.Error("Obtaining value of reflection type failed, ", te);
				}
				catch (NotSupportedException nse)
				{
					Logger.Error("Obtaining value of reflection type failed, ", nse);
				}
				catch (FieldAccessException fae)
				{
					Logger.Error("Obtaining value of reflection type failed, ", fae);
				}
				catch (ArgumentException ae)
				{
					Logger.Error("Obtaining value of reflection type failed, ", ae);
				}

				return false;
			}
		}

		private void OnCancelBtn(object sender, RoutedEventArgs e)
		{
			Close();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Raises the view model's StopEvent before the base closing logic runs.
			var viewModel = FindResource("Browser") as BrowserViewModel;
			if (viewModel != null)
			{
				viewModel.OnStop();
			}

			base.OnClosing(e);
		}

		private void OnNewFolderBtn(object sender, RoutedEventArgs e)
		{
			// The new folder dialog is owned by this window and started from the current
			// SelectedPath; its result is not read here.
			NewFolderDialog newFolderDialog = new NewFolderDialog(this.SelectedPath)
				{
					Owner = this,
					WindowStartupLocation = WindowStartupLocation.CenterOwner
				};

			newFolderDialog.ShowDialog();
		}

		public INodeFilter Filter
		{
			get { return this.filter; }
			set
			{
				this.filter = value;
				var viewModel = (BrowserViewModel)this.layoutRoot.DataContext;
				viewModel.Filter = value;
			}
		}

		/// <summary>
		/// Adds the platform separator only when the path ends with neither the main nor the
		/// alternate separator, so "C:\Data" becomes "C:\Data\" and "C:\Data/" is left as it is.
		/// The caller must pass a non-null path.
		/// </summary>
		private void AppendSeparatorToPath(ref string path)
		{
			if (!path.EndsWith(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture)))
			{
				if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture)))
				{
					path += Path.DirectorySeparatorChar.ToString();
				}
			}
		}

		/// <summary>
		/// Turns a path into the URI of the nearest existing folder: a separator is added, the path
		/// is made absolute, and parent folders are tried until one exists. For
		/// "C:\Data\missing\file" the loop tests "C:\Data\missing\file\", then
		/// "C:\Data\missing\file", then "C:\Data\missing", stops at "C:\Data" and returns the URI
		/// for "C:\Data\". Bad formats, overlong paths, denied access and unsupported paths are
		/// traced and give null.
		/// </summary>
		private Uri FolderUriFromPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			try
			{
				this.AppendSeparatorToPath(ref path);
				path = Path.GetFullPath(path);

				while (path != null)
				{
					if (Directory.Exists(path))
					{
						break;
					}

					// Returns null once the path is a root such as "C:\", which ends the loop when
					// no folder on the chain exists.
					path = Path.GetDirectoryName(path);
				}

				if (path == null)
				{
					return null;
				}
			}
			catch (ArgumentException e)
			{
				Trace.TraceError("The path has a wrong format or is corrupted: " + e.Message);
				return null;
			}
			catch (PathTooLongException e)
			{
				Trace.TraceError(e.Message);
				return null;
			}
			catch (System.Security.SecurityException e)
			{
				Trace.TraceError(e.Message);
				return null;
			}
			catch (NotSupportedException)
			{
				Trace.TraceError("Path format is not supported.");
				return null;
			}

			// Path.GetDirectoryName drops the trailing separator, so it is added again to keep the
			// URI at folder level.
			this.AppendSeparatorToPath(ref path);

			// initial path on folder level, set initial path in BrowserViewModel
			try
			{
				return new Uri(path);
			}
			catch (UriFormatException)
			{
				Trace.TraceError("Uri format is invalid");
				return null;
			}
		}

		public string SelectedPath
		{
			get
			{
				// The getter reads the selected tree item, while the setter only sets the view
				// model's InitialUri, so a value just set is not read back until an item has been
				// selected.
				var selectedItem = this.FolderTree.SelectedItem as FolderItemViewModel;
				if (selectedItem == null || selectedItem.DataModel == null || selectedItem.DataModel.Uri == null)
				{
					return null;
				}

				return selectedItem.DataModel.Uri.LocalPath;
			}

			set
			{
				var viewModel = (BrowserViewModel)this.layoutRoot.DataContext;
				// A null, empty or unresolvable value sets InitialUri to null.
				viewModel.InitialUri = this.FolderUriFromPath(value);
			}
		}

		public bool IsValidSelection
		{
			get { return (bool)GetValue(IsValidSelectionProperty); }
			set { SetValue(IsValidSelectionProperty, value); }
		}

		public bool ShowNewFolderButton
		{
			get
			{
				var viewModel = (BrowserViewModel)this.layoutRoot.DataContext;
				return viewModel.ShowNewFolderButton;
			}
			set
			{
				var viewModel = (BrowserViewModel)this.layoutRoot.DataContext;
				viewModel.ShowNewFolderButton = value;
			}
		}
	}
}
