/*
 * A content control that offers scroll-to-top and scroll-to-end commands working in two modes,
 * chosen by Offset. While Offset is NaN, its default, the commands execute the standard ScrollBar
 * routed commands with this control as the target, so an enclosing scrolling element can handle
 * them. Once Offset holds a number, the commands instead set it to 0 or 1 for whatever is bound to
 * it. The static constructor registers the command properties and a default style key, and each
 * instance builds its own pair of commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Elnolin.Sdk.Controls
{
    using Ellemex.Library;

    public class ScrollToEndControl : ContentControl
    {
        /// <summary>
        /// NaN by default, which selects the routed-command mode. Any bound number switches both
        /// commands to writing Offset directly.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
          DependencyProperty.Register("Offset", typeof(double),
            typeof(ScrollToEndControl), new UIPropertyMetadata(double.NaN));

        public static readonly DependencyProperty ScrollToTopCommandProperty;

        public static readonly DependencyProperty ScrollToEndCommandProperty;

        static ScrollToEndControl()
        {
            ScrollToTopCommandProperty = DependencyProperty.Register(
                "ScrollToTopCommand", typeof(ICommand),
                typeof(ScrollToEndControl));

            ScrollToEndCommandProperty = DependencyProperty.Register(
                "ScrollToEndCommand", typeof(ICommand),
                typeof(ScrollToEndControl));

            // Makes a theme style keyed by this type supply the template, instead of
            // ContentControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ScrollToEndControl),
                new FrameworkPropertyMetadata(typeof(ScrollToEndControl)));
        }

        public ScrollToEndControl()
        {
            // Assigned per instance rather than as a property default, because each command's
            // callbacks capture this particular control.
            this.ScrollToTopCommand = new GenericCommand()
            {
                CanExecuteCallback = a => double.IsNaN(this.Offset) || (this.Offset != 0.0),
                ExecuteCallback = a =>
                {
                    if (double.IsNaN(this.Offset))
                    {
                        // Raised with this control as the target, so the routed command travels
                        // outward from here to an element that handles it.
                        ScrollBar.ScrollToTopCommand.Execute(null, this);
                    }
                    else
                    {
                        this.Offset = 0;
                    }
                },
            };

            this.ScrollToEndCommand = new GenericCommand()
            {
                CanExecuteCallback = a => double.IsNaN(this.Offset) || (this.Offset != 1.0),
                ExecuteCallback = a =>
                {
                    if (double.IsNaN(this.Offset))
                    {
                        ScrollBar.ScrollToBottomCommand.Execute(null, this);
                    }
                    else
                    {
                        this.Offset = 1;
                    }
                },
            };
        }

        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public ICommand ScrollToTopCommand
        {
            get { return (ICommand)GetValue(ScrollToTopCommandProperty); }
            set { SetValue(ScrollToTopCommandProperty, value); }
        }

        public ICommand ScrollToEndCommand
        {
            get { return (ICommand)GetValue(ScrollToEndCommandProperty); }
            set { SetValue(ScrollToEndCommandProperty, value); }
        }
    }
}
