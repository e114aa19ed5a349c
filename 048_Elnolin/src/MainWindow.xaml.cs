using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Elnolin.Sdk;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Elnolin
{
    /// <summary>
    /// The hub's main window: it shows the main view model's current view and hosts the elements that views lay over
    /// it (IElementHost, found under the name "MainWindow").
    /// </summary>
    public partial class MainWindow : Window, IElementHost
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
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
    }
}
