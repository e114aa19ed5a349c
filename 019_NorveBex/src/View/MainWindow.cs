using System;
using System.Windows;

namespace NorveBex.View
{
    /// <summary>
    /// The main window: the source and options, the time estimate and the list of drives.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>Raised when a main window has loaded.</summary>
        public static event EventHandler MainWindowLoading;

        public MainWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) => MainWindowLoading?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fits the window to the options panel: it is at least minWidth wide, and as wide as the
        /// panel's content where the screen allows.
        /// </summary>
        public void SetWidth(double contentWidth, double minWidth)
        {
            MinWidth = minWidth;
            Width = Math.Min(Math.Max(Width, contentWidth), SystemParameters.WorkArea.Width);
        }
    }
}
