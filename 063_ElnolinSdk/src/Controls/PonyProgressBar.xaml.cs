/*
 * Code-behind for a user control whose only added member is ProgressInfoSource, an object-typed
 * dependency property with no default value or change handler, so any value can be bound to it.
 */
using Elnolin.Sdk.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{
    public partial class PonyProgressBar : UserControl
    {
        public static readonly DependencyProperty ProgressInfoSourceProperty =
            DependencyProperty.Register("ProgressInfoSource", typeof(object), typeof(PonyProgressBar));

        public PonyProgressBar()
        {
            InitializeComponent();
        }

        public object ProgressInfoSource
        {
            get { return GetValue(ProgressInfoSourceProperty); }
            set { SetValue(ProgressInfoSourceProperty, value); }
        }
    }
}
