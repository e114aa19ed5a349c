using System.Windows;
using BRWizard.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Resources;

namespace BRWizard
{
    /// <summary>
    /// The wizard's window: its title is the name the hub and MiniHub look for; its content is the
    /// backup/restore page over the main view model.
    /// </summary>
    public partial class MainWindow : Ellemex.Framework.UXLibrary.Controls.ToolWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            Title = StringLoader.BRWizardName;

            App.InitializeMef();
            if (CompositionHelper.Default.Container != null)
            {
                DataContext = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            }

            SourceInitialized += (sender, e) => ((App)Application.Current).MainWindowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }
    }
}
