/*
 * Button bar that loads its layout grid from a XAML resource in the constructor, finds its named
 * panels in that grid rather than through a template, and exposes their Children so callers can
 * place buttons into left, right, centre and two priority groups. Each size change recalculates
 * the inherited ButtonWidth.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Elnolin.Sdk.Controls
{
    [TemplatePart(Name = "PART_RightButtons", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_CenterButton", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_Prio2Buttons", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_Prio3Buttons", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_ButtonSizeHost", Type = typeof(FrameworkElement))]
    public class TaskbarButtonBar : TaskbarButtonBarBase
    {
        private Panel PART_LeftButtons;
        private Panel PART_RightButtons;
        private Panel PART_CenterButton;
        private Panel PART_Prio2Buttons;
        private Panel PART_Prio3Buttons;
        private FrameworkElement PART_ButtonSizeHost;


        /// <summary>
        /// Each accessor dereferences a panel found in the constructor, so a name missing from the
        /// XAML leaves the field null and the accessor throws.
        /// </summary>
        public UIElementCollection LeftButtons
        {
            get { return PART_LeftButtons.Children; }
        }

        public UIElementCollection RightButtons
        {
            get { return PART_RightButtons.Children; }
        }

        public UIElementCollection CenterButton
        {
            get { return PART_CenterButton.Children; }
        }


        public UIElementCollection Prio2Buttons
        {
            get { return PART_Prio2Buttons.Children; }
        }

        public UIElementCollection Prio3Buttons
        {
            get { return PART_Prio3Buttons.Children; }
        }


        public TaskbarButtonBar()
        {
            IsTabStop = false;
            Focusable = false;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            // The resource root must be a Grid; otherwise the cast yields null and the following
            // FindName calls throw.
            Grid content = System.Windows.Application.LoadComponent(new Uri("/MediaHub.Sdk;component/controls/TaskbarButtonBar.xaml", UriKind.Relative)) as Grid;

            Content = content;
            PART_LeftButtons = content.FindName("PART_LeftButtons") as Panel;
            PART_RightButtons = content.FindName("PART_RightButtons") as Panel;
            PART_CenterButton = content.FindName("PART_CenterButton") as Panel;
            PART_Prio2Buttons = content.FindName("PART_Prio2Buttons") as Panel;
            PART_Prio3Buttons = content.FindName("PART_Prio3Buttons") as Panel;
            PART_ButtonSizeHost = content.FindName("PART_ButtonSizeHost") as FrameworkElement;

            SizeChanged += On_SizeChanged;
        }

        private void On_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // At 830 wide or less a fixed small-mode width from resources is used, e.g. 800 gives
            // Prio1ButtonSmallModeSize while 831 copies the host element's current width; the
            // unboxing cast throws if that resource is missing or not a double.
            if (ActualWidth <= 830)
            {
                double width = (double)this.TryFindResource("Prio1ButtonSmallModeSize");
                this.ButtonWidth = width;
            }
            else
                this.ButtonWidth = this.PART_ButtonSizeHost.ActualWidth;
        }
    }
}
