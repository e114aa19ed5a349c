using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Base of the taskbars: a content control whose layout the subclass builds, with the width its
    /// main (prio 1) buttons take.
    /// </summary>
    public abstract class TaskbarButtonBarBase : ContentControl
    {
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register(
            "ButtonWidth", typeof(double), typeof(TaskbarButtonBarBase),
            new FrameworkPropertyMetadata(double.NaN, (d, e) => ((TaskbarButtonBarBase)d).OnButtonWidthChanged()));

        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        protected virtual void OnButtonWidthChanged()
        {
        }
    }
}
