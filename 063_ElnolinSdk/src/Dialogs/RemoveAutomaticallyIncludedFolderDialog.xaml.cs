/*
 * Tool window that asks how to remove an automatically included folder. The constructor stores the
 * view model, sets two flag properties from its arguments, places the window near the active
 * window and builds the prompt text. Four command properties each call the view model's
 * RemoveAutomaticallyIncludedFolder with a different pair of booleans: the first is true in the
 * Windows-library commands, the second in the external-playlist commands. None of the commands
 * closes the window; only Button_Click does that.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Dialogs
{
    public partial class RemoveAutomaticallyIncludedFolderDialog : ToolWindow
    {
        /// <summary>
        /// Registered without a default, so the prompt is null until the constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty RemoveFolderPromptProperty = DependencyProperty.Register("RemoveFolderPrompt", typeof(string), typeof(RemoveAutomaticallyIncludedFolderDialog));

        /// <summary>
        /// Both flags default to false and are set once from the constructor arguments.
        /// </summary>
        public static readonly DependencyProperty IsWindowsLibraryFolderProperty = DependencyProperty.Register("IsWindowsLibraryFolder",
            typeof(bool), typeof(RemoveAutomaticallyIncludedFolderDialog), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsExternalPlaylistFolderProperty = DependencyProperty.Register("IsExternalPlaylistFolder",
           typeof(bool), typeof(RemoveAutomaticallyIncludedFolderDialog), new UIPropertyMetadata(false));

        /// <summary>
        /// May be null, in which case every command below does nothing when executed.
        /// </summary>
        private LibraryOptionsViewModelBase viewModel;

        public RemoveAutomaticallyIncludedFolderDialog(LibraryOptionsViewModelBase viewModel, bool isWindowsLibraryFolder, bool isExternalPlaylistsFolder)
        {
            this.InitializeComponent();
            this.viewModel = viewModel;
            this.IsWindowsLibraryFolder = isWindowsLibraryFolder;
            this.IsExternalPlaylistFolder = isExternalPlaylistsFolder;
            // Centres horizontally on the active window and sits 160 above its vertical centre;
            // example: active Left 100 and width 800 with a dialog Width of 400 give Left 100 +
            // 400 - 200 = 300. The active window is looked up again on each use.
            if (Application.Current.FindActiveWindow() != null)
            {
                this.Left = Application.Current.FindActiveWindow().Left + Application.Current.FindActiveWindow().ActualWidth / 2 - this.Width / 2;
                this.Top = Application.Current.FindActiveWindow().Top + Application.Current.FindActiveWindow().ActualHeight / 2 - 160;                
            }

            // The two resource strings are joined with no separator between them.
            this.RemoveFolderPrompt = Strings.IDS_REMOVE_FOLDER_PROMPT1 + Strings.IDS_REMOVE_FOLDER_PROMPT2;
        }
        
        public string RemoveFolderPrompt
        {
            get { return (string)this.GetValue(RemoveFolderPromptProperty); }
            set { this.SetValue(RemoveFolderPromptProperty, value); }
        }

        public bool IsWindowsLibraryFolder
        {
            get { return (bool)this.GetValue(IsWindowsLibraryFolderProperty); }
            set { this.SetValue(IsWindowsLibraryFolderProperty, value); }
        }

        public bool IsExternalPlaylistFolder
        {
            get { return (bool)this.GetValue(IsExternalPlaylistFolderProperty); }
            set { this.SetValue(IsExternalPlaylistFolderProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each read returns a new command object; the lambda reads viewModel when it runs, not
        /// when the command is created. This one passes false, false.
        /// </summary>
        public ICommand ExcludeFolderCommand
        {
            get
            {
                return
                    new GenericCommand
                        {
                            ExecuteCallback = (parameter) =>
                                                  {
                                                      if (this.viewModel != null)
                                                      {
                                                          this.viewModel.RemoveAutomaticallyIncludedFolder(false, false);
                                                      }
                                                  }
                        };
            }
        }

        public ICommand ExcludeWindowsLibraryFoldersCommand
        {
            get
            {
                return
                    new GenericCommand
                    {
                        ExecuteCallback = (parameter) =>
                        {
                            if (this.viewModel != null)
                            {
                                this.viewModel.RemoveAutomaticallyIncludedFolder(true, false);
                            }
                        }
                    };
            }
        }

        public ICommand ExcludeExternalPlaylistFoldersCommand
        {
            get
            {
                return
                    new GenericCommand
                    {
                        ExecuteCallback = (parameter) =>
                        {
                            if (this.viewModel != null)
                            {
                                this.viewModel.RemoveAutomaticallyIncludedFolder(false, true);
                            }
                        }
                    };
            }
        }

        public ICommand ExcludeWindowsLibraryExternalPlaylistFoldersCommand
        {
            get
            {
                return
                    new GenericCommand
                    {
                        ExecuteCallback = (parameter) =>
                        {
                            if (this.viewModel != null)
                            {
                                this.viewModel.RemoveAutomaticallyIncludedFolder(true, true);
                            }
                        }
                    };
            }
        }
    }
}
