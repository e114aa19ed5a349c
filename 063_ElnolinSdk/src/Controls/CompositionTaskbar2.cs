/*
 * Builds the taskbar's buttons from the usable taskbar items that a shared import helper reports
 * for the current view mode. It rebuilds them whenever that helper signals a change. CreateButtons
 * keeps one Prio1 candidate per priority and packs those into the left, right and center panels,
 * then gives the remaining Prio2 candidates to the Prio2 panel. The IsUsed flag on each item
 * carries state from the Prio1 pass to the Prio2 pass, so the Prio1 pass must run first. Every
 * panel is cleared and refilled on each rebuild, and named buttons are registered again with the
 * main window.
 */
namespace Elnolin.Sdk.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Elnolin.Sdk.Composition;
    using Elnolin.Sdk.Helper;

    public class CompositionTaskbar2 : TaskbarButtonBar2
    {
        /// <summary>
        /// Margins applied to Prio1 buttons of width 44, chosen by the side the button sits on.
        /// </summary>
        private static readonly Thickness Prio1SmallLeftMargin = new Thickness(8, 2, 0, 0);
        private static readonly Thickness Prio1SmallRightMargin = new Thickness(0, 2, 8, 0);
        /// <summary>
        /// Static, so every instance of this control shares one helper and listens to the same
        /// change event.
        /// </summary>
        private static ImportTaskbarHelper importTaskbarHelper = new ImportTaskbarHelper();

        /// <summary>
        /// Most total ButtonWidth allowed on each side; the left and right sides are filled
        /// separately against this limit.
        /// </summary>
        private const double prio1WidthLimit = 275;

        public CompositionTaskbar2()
        {
            // Subscribing only while loaded keeps the shared static helper from rebuilding, or
            // holding a reference to, a taskbar that is not in the visual tree.
            this.Loaded += this.Self_Loaded;
            this.Unloaded += this.Self_Unloaded;

            // Static flag shared with Prio1TaskbarItemDescription. It is reset here before
            // building, and SetStyle sets it to true when a button of width 70 is placed.
            Prio1TaskbarItemDescription.UseFixeButtonWidth = false;
            this.CreateButtons();
        }

        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            importTaskbarHelper.ExportedTaskbarChanged -= this.importTaskbarHelper_ExportedTaskbarChanged;
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            importTaskbarHelper.ExportedTaskbarChanged += this.importTaskbarHelper_ExportedTaskbarChanged;
        }

        private void importTaskbarHelper_ExportedTaskbarChanged(object sender, EventArgs e)
        {
            this.CreateButtons();
        }

        private void CreateButtons()
        {
            // Nothing is built until the helper has a main view model with a current view model; a
            // later change event tries again.
            var viewModel = importTaskbarHelper.MainViewModel;
            if (viewModel == null || viewModel.CurrentViewModel == null)
            {
                return;
            }

            // The content view mode wins over the general view mode when it is set.
            var currentViewMode = viewModel.CurrentViewModel.ContentViewMode ?? viewModel.CurrentViewModel.ViewMode;

            var items = importTaskbarHelper.GetUsableTaskbarItems(currentViewMode).ToList();

            // best prio1 item for each priority
            var sortedPrio1 = items.Where(item => item.Prio1 != null)
                .GroupBy(item => item.Prio1.Priority)
                .Select(group => group.OrderByDescending(item => item.Prio1.Precedence).First())
                .OrderBy(item => item.Prio1.Priority);

            // Among items sharing a Prio1 priority, only the one with the highest precedence is
            // kept; the others are not marked used and may still appear in Prio2. The results come
            // in ascending priority, so lower priority values claim width first.
            this.CreatePrio1(sortedPrio1);

            // Deferred query: IsUsed is tested only when CreatePrio2 enumerates it, after
            // CreatePrio1 has marked the items it placed, so those are left out. Unlike Prio1, the
            // lowest precedence wins within each priority here.
            var sortedPrio2 = items.Where(item => item.Prio2 != null && !item.IsUsed)
                .GroupBy(i => i.Prio2.Priority)
                .Select(g => g.OrderBy(i => i.Prio2.Precedence).First())
                .OrderBy(i => i.Prio2.Priority);

            this.CreatePrio2(sortedPrio2);
        }

        private void CreatePrio2(IEnumerable<UsableTaskbarItem> sortedPrio2)
        {
            // The Select marks each item used while ToList enumerates it; the Prio2 panel is
            // cleared and refilled.
            CreateButtons(sortedPrio2.Select(i => { i.IsUsed = true; return i.Prio2; }).ToList(), this.Prio2ButtonsPanel, this.DataContext);
        }

        /// <summary>
        /// Greedy placement in the given order: each item goes to its forced or preferred side if
        /// that side's total stays within the limit. Otherwise, for preferred and Any placements,
        /// it goes to the other side, and failing that it is skipped and stays unused. Example with
        /// PreferLeft widths 90, 90, 90, 44: the left side reaches 90, 180 and 270, then 270 + 44 =
        /// 314 exceeds 275, so the 44 goes right.
        /// </summary>
        private void CreatePrio1(IEnumerable<UsableTaskbarItem> sortedPrio1)
        {
            double leftWidth = 0;
            double rightWidth = 0;
            var leftItems = new List<IPrio1TaskbarItemDescription>();
            var rightItems = new List<IPrio1TaskbarItemDescription>();
            IPrio1TaskbarItemDescription centerItem = null;

            foreach (var item in sortedPrio1)
            {
                switch (item.Prio1.Placement)
                {
                    case Prio1Placement.ForceLeft:
                        if (leftWidth + item.Prio1.ButtonWidth <= prio1WidthLimit)
                        {
                            leftItems.Add(item.Prio1);
                            leftWidth += item.Prio1.ButtonWidth;
                            item.IsUsed = true;
                        }

                        break;

                    case Prio1Placement.ForceRight:
                        if (rightWidth + item.Prio1.ButtonWidth <= prio1WidthLimit)
                        {
                            rightItems.Add(item.Prio1);
                            rightWidth += item.Prio1.ButtonWidth;
                            item.IsUsed = true;
                        }

                        break;

                    // Any is treated exactly like PreferLeft.
                    case Prio1Placement.Any:
                    case Prio1Placement.PreferLeft:
                        if (leftWidth + item.Prio1.ButtonWidth <= prio1WidthLimit)
                        {
                            leftItems.Add(item.Prio1);
                            leftWidth += item.Prio1.ButtonWidth;
                            item.IsUsed = true;
                        }
                        else if (rightWidth + item.Prio1.ButtonWidth <= prio1WidthLimit)
                        {
                            rightItems.Add(item.Prio1);
                            rightWidth += item.Prio1.ButtonWidth;
                            item.IsUsed = true;
                        }

                        break;

                    case Prio1Placement.PreferRight:
                        if (rightWidth + item.Prio1.ButtonWidth <= prio1WidthLimit)
                        {
                            rightItems.Add(item.Prio1);
                            rightWidth += item.Prio1.ButtonWidth;
                            item.IsUsed = true;
                        }
                        else if (leftWidth + item.Prio1.ButtonWidth <= prio1WidthLimit)
                        {
                            leftItems.Add(item.Prio1);
                            leftWidth += item.Prio1.ButtonWidth;
                            item.IsUsed = true;
                        }

                        break;

                    case Prio1Placement.Center:
                        // Only the first Center item is kept; later ones stay unused and can fall
                        // through to Prio2.
                        if (centerItem == null)
                        {
                            centerItem = item.Prio1;
                            item.IsUsed = true;
                        }

                        break;
                }
            }

            // Cleared here because the single-button CreateButton does not clear; with no Center
            // item the panel stays empty.
            this.CenterButtonPanel.Children.Clear();
            CreateButton(centerItem, this.CenterButtonPanel, this.DataContext);

            // Items were added in placement order. Reversing makes the first placed item the last
            // child of the left panel, while the right panel keeps placement order.
            leftItems.Reverse();

            CreateButtons(leftItems, this.LeftButtonsPanel, this.DataContext, Prio1ButtonSide.Left);
            CreateButtons(rightItems, this.RightButtonsPanel, this.DataContext, Prio1ButtonSide.Right);
        }

        /// <summary>
        /// Adds the description's balloon tips, then the button from its factory, to the panel, all
        /// with the same data context. It returns the button, or null for a null description.
        /// </summary>
        private static FrameworkElement CreateButton(ITaskbarItemDescription description, Panel target, object dataContext)
        {
            if (description == null)
            {
                return null;
            }

            if (description.BalloonTipFactories != null)
            {
                foreach (var balloonTipFactory in description.BalloonTipFactories)
                {
                    target.Children.Add(balloonTipFactory.Create(dataContext));
                }
            }
            FrameworkElement uiElement = description.Factory.Create(dataContext);
            target.Children.Add(uiElement);

            // Named buttons are registered in the main window's name scope so they can be found by
            // name there. An existing registration of the same name, such as one from the previous
            // rebuild, is removed first because RegisterName rejects a name already in use.
            if (!string.IsNullOrEmpty(uiElement.Name) && Application.Current != null && Application.Current.MainWindow != null)
            {
                if (Application.Current.MainWindow.FindName(uiElement.Name) != null)
                {
                    Application.Current.MainWindow.UnregisterName(uiElement.Name);
                }
                Application.Current.MainWindow.RegisterName(uiElement.Name, uiElement);
            }
            return uiElement;
        }

        /// <summary>
        /// Returns before SetStyle on a null description, so SetStyle never receives null.
        /// </summary>
        private static void CreateButton(IPrio1TaskbarItemDescription description, Panel target, object dataContext, Prio1ButtonSide buttonSide)
        {
            if (description == null)
            {
                return;
            }

            var uiElement = CreateButton(description, target, dataContext);
            SetStyle(uiElement, description, buttonSide);
        }

        private static void CreateButtons(IEnumerable<ITaskbarItemDescription> descriptions, Panel target, object dataContext)
        {
            target.Children.Clear();
            foreach (var description in descriptions)
            {
                CreateButton(description, target, dataContext);
            }
        }

        /// <summary>
        /// Like the other overload, this clears the target panel first, so each call replaces the
        /// panel's contents.
        /// </summary>
        private static void CreateButtons(IEnumerable<IPrio1TaskbarItemDescription> descriptions, Panel target, object dataContext, Prio1ButtonSide buttonSide)
        {
            target.Children.Clear();
            foreach (var description in descriptions)
            {
                CreateButton(description, target, dataContext, buttonSide);
            }
        }

        /// <summary>
        /// Styling depends only on exact ButtonWidth values; other widths keep the factory's
        /// defaults.
        /// </summary>
        private static void SetStyle(FrameworkElement uiElement, IPrio1TaskbarItemDescription description, Prio1ButtonSide buttonSide)
        {
            if (description.ButtonWidth == 90 || description.ButtonWidth == 70)
            {
                // Width is bound to LeftButtonWidth or RightButtonWidth, chosen by side, on the
                // nearest CompositionTaskbar2 ancestor. The binding resolves once the button is in
                // that tree.
                uiElement.SetBinding(WidthProperty, new Binding(buttonSide == Prio1ButtonSide.Left ? "LeftButtonWidth" : "RightButtonWidth")
                                                    {
                                                        RelativeSource =
                                                            new RelativeSource(RelativeSourceMode.FindAncestor)
                                                            {
                                                                AncestorType =
                                                                    typeof(CompositionTaskbar2)
                                                            }
                                                    });
            }

            if (description.ButtonWidth == 44)
            {
                uiElement.Margin = buttonSide == Prio1ButtonSide.Left ? Prio1SmallLeftMargin : Prio1SmallRightMargin;
            }

            if (description.ButtonWidth == 70)
            {
                // Sets the shared static flag. It stays true until the next CompositionTaskbar2
                // constructor resets it, because rebuilds from change events do not reset it.
                Prio1TaskbarItemDescription.UseFixeButtonWidth = true;
            }
        }
    }
}
