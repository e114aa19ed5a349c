using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin
{
    /// <summary>
    /// The hub's main window: the sidebar (its root items), the view exported for the main view model's view mode, the
    /// taskbar of the current content (the view gets the current view model as DataContext, the taskbar the view model of
    /// its mode, for the views and taskbars that set none), the options and add-files buttons, and the right sidebar with
    /// the media info, tag manager, places and TV-show panes. It takes the files dropped on it (as the main view model
    /// accepts them), and hosts the elements that views lay over it (IElementHost, found under the name "MainWindow").
    /// </summary>
    public partial class MainWindow : Window, IElementHost
    {
        private readonly IMainViewModel mainViewModel;
        private readonly PropertyBinding<string> contentViewMode;

        public MainWindow()
        {
            InitializeComponent();
            mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            DataContext = mainViewModel;
            sidebar.DataContext = CompositionHelper.Default.Container.GetExportedValue<SidebarViewModel>();
            rightSidebar.DataContext = CompositionHelper.Default.Container.GetExportedValue<RightSidebarViewModel>();
            mediaInfoPanel.DataContext = CompositionHelper.Default.Container.GetExportedValue<IMediaInfoViewModel>();

            mainViewModel.ViewModeChanged += (sender, e) => UpdateTaskbar();
            contentViewMode = new PropertyBinding<string>(mainViewModel, "CurrentViewModel.ContentViewMode");
            contentViewMode.ValueChanged += (sender, e) => UpdateTaskbar();
            Closed += (sender, e) => contentViewMode.Dispose();
        }

        /// <summary>
        /// Raised when the hub leaves its window while it goes on running, so that the tasks that hook Closing stop too.
        /// </summary>
        public event EventHandler<CancelEventArgs> ClosingWithAutoRun;

        public void AddElement(FrameworkElement element)
        {
            ElementHostPanel.Children.Add(element);
        }

        public bool RemoveElement(string name)
        {
            var element = ElementHostPanel.Children.OfType<FrameworkElement>().FirstOrDefault(child => child.Name == name);
            if (element == null)
            {
                return false;
            }

            ElementHostPanel.Children.Remove(element);
            return true;
        }

        public void RemoveElement(FrameworkElement element)
        {
            ElementHostPanel.Children.Remove(element);
        }

        /// <summary>
        /// Shows the taskbar exported for the current view's content view mode, else the one of its view mode; its
        /// DataContext is the view model of that mode (the current view model where the content mode has none).
        /// </summary>
        private void UpdateTaskbar()
        {
            var currentViewModel = mainViewModel.CurrentViewModel;
            var contentViewMode = currentViewModel == null ? null : currentViewModel.ContentViewMode;
            var taskbar = Locator.Instance.Taskbars[contentViewMode];
            taskbarHost.DataContext = (taskbar == null ? null : Locator.Instance.ViewModels[contentViewMode]) ?? (object)currentViewModel;
            taskbarHost.Content = taskbar ?? Locator.Instance.Taskbars[mainViewModel.ViewMode];
        }

        private void SidebarItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((SidebarItem)((FrameworkElement)sender).DataContext).OnClick();
            e.Handled = true;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            ((MainViewModelBase)((FrameworkElement)sender).DataContext).GoBack();
        }

        private void Window_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = mainViewModel.CanDrop(e, -1) > 0 ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            mainViewModel.Drop(e, -1, null);
        }
    }
}
