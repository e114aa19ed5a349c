/*
 * Helpers that assemble ready-made taskbar entries and tooltips for buttons built by the
 * composition factories. The two builders return a TaskbarItem with only Prio1 filled, whose
 * MenuButtonFactory creates the actual button later when Create is called. AddToolTip can be
 * plugged into a factory's PostCreate hook, and the tooltip it builds switches between a plain
 * label and a styled control depending on an IsLimitedFunctionality property of the data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Composition
{
    public static class TaskbarItems
    {
        /// <summary>
        /// Wraps the other overload in a delegate so it can be assigned to
        /// ButtonFactory.PostCreate; the label is captured and applied to every button the factory
        /// creates.
        /// </summary>
        public static Action<ButtonBase> AddToolTip(string label)
        {
            return delegate(ButtonBase button)
            {
                AddToolTip(button, label);
            };
        }

        /// <summary>
        /// Replaces any existing ToolTip on the button with a StackPanel of two children whose
        /// visibilities are opposite: the label shows when IsLimitedFunctionality is false and the
        /// styled control when it is true. Example: with IsLimitedFunctionality true, the label
        /// collapses and the EnhancedToolTipStyle control is what the tooltip shows.
        /// </summary>
        public static void AddToolTip(ButtonBase button, string label)
        {
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }
            // Both converters are fetched from application resources when this runs, so
            // Application.Current must exist; a resource under those keys that is not an
            // IValueConverter makes the cast throw.
            var toolTipLabel = new TextBlock { Text = label };
            // Hide on limited functionality
            toolTipLabel.SetBinding(
                UIElement.VisibilityProperty,
                new Binding("IsLimitedFunctionality")
                {
                    Converter =
                        (IValueConverter)Application.Current.Resources["InvertingBooleanToVisibilityConverter"]
                });

            // Defines style
            var separator = new Control();
            // SetResourceReference resolves the style dynamically, so it can be found once the
            // control sits in the tree and follows later changes to the resource.
            separator.SetResourceReference(FrameworkElement.StyleProperty, "EnhancedToolTipStyle");
            // Show on limited functionality
            separator.SetBinding(
                UIElement.VisibilityProperty,
                new Binding("IsLimitedFunctionality")
                {
                    Converter = (IValueConverter)Application.Current.Resources["BooleanToVisibilityConverter"]
                });

            var toolTip = new StackPanel();
            toolTip.Children.Add(toolTipLabel);
            toolTip.Children.Add(separator);

            button.ToolTip = toolTip;
            
            // Disabled buttons normally hide their tooltips; binding ShowOnDisabled to the same
            // flag lets the tooltip appear on a disabled button only in limited functionality
            // mode.
            button.SetBinding(ToolTipService.ShowOnDisabledProperty, new Binding("IsLimitedFunctionality"));
        }

        /// <summary>
        /// Shortcut with no balloon tips, leaving BalloonTipFactories null.
        /// </summary>
        public static ITaskbarItem BuildCreateNewTaskbarItem(int priority, string buttonIdentifier)
        {
            return BuildCreateNewTaskbarItem(priority, buttonIdentifier, null);
        }

        /// <summary>
        /// Application resources for the context menu style are read here, at build time, not when
        /// the button is created; Prio2 and Prio3 stay null.
        /// </summary>
        public static ITaskbarItem BuildCreateNewTaskbarItem(int priority, string buttonIdentifier, IFactory<FrameworkElement>[] balloonTipFactory)
        {
            // The entry is pinned left with the large 90-unit width; the icon set omits Pressed
            // and Checked, so SetIcons leaves those unset.
            return new TaskbarItem
            {
                Prio1 = new Prio1TaskbarItemDescription()
                {
                    Priority = priority,
                    Placement = Prio1Placement.ForceLeft,
                    ButtonWidth = Prio1TaskbarItemDescription.LargeButtonWidth,
                    BalloonTipFactories = balloonTipFactory,
                    Factory = new MenuButtonFactory
                                                                      {
                                                                          Caption = Strings.IDS_BUTTON_CREATE_NEW,
                                                                          ButtonId = buttonIdentifier,
                                                                          AutomationId = "CreateNewButton",
                                                                          ContextMenuStyle = Application.Current.Resources["TaskbarContextBubbleMenuStyle"] as Style,
                                                        Icons = new ButtonIconSet
                                                        {
                                                                    Default = new Uri(
                                                                        "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_create_new_24.png"),
                                                                    Disabled =
                                                                        new Uri(
                                                                        "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_create_new_disabled_24.png"),
                                                                    Hover =
                                                                        new Uri(
                                                                        "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_create_new_hover_24.png")
                                                                },
                                                            PostCreate = delegate(ButtonBase button)
                                                            {
                                                                // Runs after the button's bindings are applied,
                                                                // registering it under a fixed name through
                                                                // RegisterElementHelper.
                                                                RegisterElementHelper.SetRegisterElementName(
                                                                    button, "TaskBarCreateButton");
                                                            }
                                                                      }
                }
            };
        }
        /// <summary>
        /// Same shape as the create-new entry but pinned right, with no balloon tips, a different
        /// context menu style and a Name that ButtonFactory assigns as its final step.
        /// </summary>
        public static ITaskbarItem BuildCreateMoreTaskbarItem(int priority, string buttonIdentifier)
        {
            return new TaskbarItem
            {
                Prio1 = new Prio1TaskbarItemDescription()
                {
                    Priority = priority,
                    Placement = Prio1Placement.ForceRight,
                    ButtonWidth = Prio1TaskbarItemDescription.LargeButtonWidth,
                    Factory = new MenuButtonFactory
                                                                           {
                                                                               Caption = Strings.IDS_BUTTON_MORE,
                                                                               ButtonId = buttonIdentifier,
                                                                               AutomationId = "MoreButton",
                                                                               Name = "MoreMenuButton",
                                                                               ContextMenuStyle = Application.Current.Resources["TaskbarContextMenuStyle"] as Style,
                                                        Icons = new ButtonIconSet
                                                                       {
                                                                           Default = new Uri(
                                                                               "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_more_24.png"),
                                                                           Disabled =
                                                                               new Uri(
                                                                               "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_more_disabled_24.png"),
                                                                           Hover =
                                                                               new Uri(
                                                                               "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_more_hover_24.png")
                                                                       }
                                                                           }
                }

            };
        }
    }
}
