/*
 * Lays four horizontal StackPanels in a one-row grid: left buttons, center button, right buttons
 * and prio 2 buttons. Callers fill the panels; the bar only arranges them and keeps
 * LeftButtonWidth and RightButtonWidth equal to the base class's ButtonWidth.
 */
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Taskbar with the main buttons left and right of a center button and the prio 2 buttons at the
    /// right end. The wide main buttons of each side take the side's button width (ButtonWidth).
    /// </summary>
    public class TaskbarButtonBar2 : TaskbarButtonBarBase
    {
        /// <summary>
        /// NaN until ButtonWidth changes; as a WPF Width, NaN means automatic size.
        /// </summary>
        public static readonly DependencyProperty LeftButtonWidthProperty = DependencyProperty.Register(
            "LeftButtonWidth", typeof(double), typeof(TaskbarButtonBar2), new FrameworkPropertyMetadata(double.NaN));

        public static readonly DependencyProperty RightButtonWidthProperty = DependencyProperty.Register(
            "RightButtonWidth", typeof(double), typeof(TaskbarButtonBar2), new FrameworkPropertyMetadata(double.NaN));

        public TaskbarButtonBar2()
        {
            // The bar takes neither focus nor a tab stop; the buttons in it still can.
            IsTabStop = false;
            Focusable = false;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            // The left panel hugs the right of its column and the right panel the left of its
            // column, so both sides press against the center button.
            LeftButtonsPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            CenterButtonPanel = new StackPanel { Orientation = Orientation.Horizontal };
            RightButtonsPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left };
            Prio2ButtonsPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

            // Star, auto, star, auto: the two star columns share the leftover width equally.
            // Example: a bar 800 wide with a 100-wide center and a 100-wide prio 2 panel gives 300
            // to each side, so the center sits midway between the left edge and the prio 2 panel.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(LeftButtonsPanel, 0);
            Grid.SetColumn(CenterButtonPanel, 1);
            Grid.SetColumn(RightButtonsPanel, 2);
            Grid.SetColumn(Prio2ButtonsPanel, 3);
            grid.Children.Add(LeftButtonsPanel);
            grid.Children.Add(CenterButtonPanel);
            grid.Children.Add(RightButtonsPanel);
            grid.Children.Add(Prio2ButtonsPanel);
            Content = grid;
        }

        public Panel LeftButtonsPanel { get; private set; }

        public Panel CenterButtonPanel { get; private set; }

        public Panel RightButtonsPanel { get; private set; }

        public Panel Prio2ButtonsPanel { get; private set; }

        public double LeftButtonWidth
        {
            get { return (double)GetValue(LeftButtonWidthProperty); }
            set { SetValue(LeftButtonWidthProperty, value); }
        }

        public double RightButtonWidth
        {
            get { return (double)GetValue(RightButtonWidthProperty); }
            set { SetValue(RightButtonWidthProperty, value); }
        }

        protected override void OnButtonWidthChanged()
        {
            // Both sides get the same width.
            LeftButtonWidth = ButtonWidth;
            RightButtonWidth = ButtonWidth;
        }
    }
}
