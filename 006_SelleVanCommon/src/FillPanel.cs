/*
 * Lays out its visible children as a vertical stack of sections that together fill the available
 * height. Each section gets a header strip of HeaderHeight, plus a share of the remaining height
 * as content when its attached IsOpened is true. MeasureOverride sizes every visible child, writes
 * the content part back into the child's ContentDesizedHeight and records the full height in a
 * dictionary. ArrangeOverride then reads that dictionary to stack the children top to bottom at
 * full width. The first measure splits the space evenly; later ones keep stored content heights
 * while these still fill the space exactly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SelleVan.Common
{
    public class FillPanel : Panel
    {
        /// <summary>
        /// Defaults to true, so a child counts as opened unless set otherwise; AffectsParentMeasure
        /// makes a change remeasure the FillPanel so space is redistributed.
        /// </summary>
        public static readonly DependencyProperty IsOpenedProperty =
            DependencyProperty.RegisterAttached("IsOpened", typeof(bool), typeof(FillPanel), new FrameworkPropertyMetadata(true,
                FrameworkPropertyMetadataOptions.AffectsParentMeasure, new PropertyChangedCallback(IsOpenedChanged)));

        /// <summary>
        /// Content height without the header, written by MeasureOverride and -1 until then. Later
        /// passes reuse the stored value, so setting it between passes resizes a section as long as
        /// the opened sections still sum to the panel height.
        /// </summary>
        public static readonly DependencyProperty ContentDesizedHeightProperty =
            DependencyProperty.RegisterAttached("ContentDesizedHeight", typeof(double), typeof(FillPanel), new UIPropertyMetadata(-1.0));

        public static readonly DependencyProperty MinOpenHeightProperty =
            DependencyProperty.RegisterAttached("MinOpenHeight", typeof(double), typeof(FillPanel), new UIPropertyMetadata(0.0));

        /// <summary>
        /// When false, MeasureOverride hides the child and leaves it out of sizing, the height
        /// dictionary and arrange, so it takes no space.
        /// </summary>
        public static readonly DependencyProperty IsChildVisibleProperty =
            DependencyProperty.RegisterAttached("IsChildVisible", typeof(bool), typeof(FillPanel), new UIPropertyMetadata(true));

        private bool childrenInitialized;
        /// <summary>
        /// Full height, header plus content, given to each visible child in the latest measure;
        /// ArrangeOverride indexes it, so a child must have been measured while visible before it
        /// is arranged.
        /// </summary>
        private Dictionary<UIElement, double> tempGivenHeightDic = new Dictionary<UIElement, double>();
        private int prevOpenedChildCount;
        private static UIElement openTriggerChild;
        private double _headerHeight;
        
        private const double DEFAULT_COLSED_CHILD_CONTENT_HEIGHT = 0;

        /// <summary>
        /// Plain field rather than a dependency property, so setting it does not invalidate layout;
        /// the new header height is used on the next measure pass.
        /// </summary>
        public double HeaderHeight
        {
            get => _headerHeight;
            set => _headerHeight = value;
        }

        public static bool GetIsOpened(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOpenedProperty);
        }

        public static void SetIsOpened(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOpenedProperty, value);
        }

        private static void IsOpenedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            openTriggerChild = target as UIElement;
        }

        public static double GetContentDesizedHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ContentDesizedHeightProperty);
        }

        public static void SetContentDesizedHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ContentDesizedHeightProperty, value);
        }

        public static double GetMinOpenHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(MinOpenHeightProperty);
        }

        public static void SetMinOpenHeight(DependencyObject obj, double value)
        {
            obj.SetValue(MinOpenHeightProperty, value);
        }

        public static bool GetIsChildVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsChildVisibleProperty);
        }

        public static void SetIsChildVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(IsChildVisibleProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            int openedChildCount = 0;
            double usedHeight = 0;
            double finalMeasureNeedHeight = 0;


            // Counts visible children for header space and opened ones for content shares; Hidden
            // keeps a child in the visual tree but undrawn.
            foreach (UIElement child in InternalChildren)
            {
                if (!(bool)child.GetValue(IsChildVisibleProperty))
                {
                    child.Visibility = Visibility.Hidden;
                    continue;
                }

                child.Visibility = Visibility.Visible;

                // Every visible child reserves one header, opened or not: three visible children
                // with HeaderHeight 20 give usedHeight 60.
                usedHeight += _headerHeight;

                if ((bool)child.GetValue(IsOpenedProperty))
                    openedChildCount++;
            }

            if (!childrenInitialized)
            {    // children initialize needs
                // Space left after headers is split evenly and truncated to whole units: available
                // 301, usedHeight 60 and two opened give 241 / 2 = 120.5, stored as 120.
                double eachHeight = (int)((availableSize.Height - usedHeight) / openedChildCount);

                foreach (UIElement child in InternalChildren)
                {
                    if (!(bool)child.GetValue(IsChildVisibleProperty))
                        continue;
                    double tempNeedChildHeight = 0;
                    if ((bool)child.GetValue(IsOpenedProperty))
                    {
                        double contentHeight = eachHeight;
                        // The child whose index in InternalChildren equals openedChildCount - 1
                        // takes what truncation left over; in the example above it gets 301 - 60 -
                        // 120 = 121.
                        if (InternalChildren.IndexOf(child) == openedChildCount - 1)
                            contentHeight = availableSize.Height - usedHeight - (openedChildCount - 1) * eachHeight;

                        child.SetValue(ContentDesizedHeightProperty, contentHeight);
                        tempNeedChildHeight = _headerHeight + contentHeight;
                    }
                    else
                    {
                        child.SetValue(ContentDesizedHeightProperty, DEFAULT_COLSED_CHILD_CONTENT_HEIGHT);
                        tempNeedChildHeight = _headerHeight;
                    }
                    // Add runs only on this first pass; later passes use the indexer, which also
                    // covers children added since.
                    tempGivenHeightDic.Add(child, tempNeedChildHeight);
                    finalMeasureNeedHeight += tempNeedChildHeight;

                    // Math.Max keeps a negative allotment from reaching Measure as a negative
                    // size.
                    child.Measure(new Size(Math.Max(0, availableSize.Width), Math.Max(0, tempNeedChildHeight)));
                }

                childrenInitialized = true;
                prevOpenedChildCount = openedChildCount;
            }
            else
            {
                // Stored content heights of opened children, summed to test whether the previous
                // layout still fills the space exactly.
                double childContentHeightSum = 0;
                double totalChildContentHeightSum = 0;
                foreach (UIElement child in InternalChildren)
                {
                    if ((bool)child.GetValue(IsChildVisibleProperty))
                    {
                        totalChildContentHeightSum += (double)child.GetValue(ContentDesizedHeightProperty);
                        if ((bool)child.GetValue(IsOpenedProperty))
                            childContentHeightSum += (double)child.GetValue(ContentDesizedHeightProperty);
                    }
                }
                // Stored heights are reused only if the opened count is unchanged and headers plus
                // opened contents equal the available height exactly. A resize, an open or close,
                // or an outside ContentDesizedHeight change that breaks the sum falls through to
                // an even split.
                if (prevOpenedChildCount == openedChildCount && usedHeight + childContentHeightSum == availableSize.Height)
                {
                    foreach (UIElement child in InternalChildren)
                    {
                        if (!(bool)child.GetValue(IsChildVisibleProperty))
                            continue;
                        double tempNeedChildHeight = 0;
                        if ((bool)child.GetValue(IsOpenedProperty))
                        {
                            tempNeedChildHeight = _headerHeight + (double)child.GetValue(ContentDesizedHeightProperty);
                        }
                        else
                        {
                            tempNeedChildHeight = _headerHeight;
                        }
                        tempGivenHeightDic[child] = tempNeedChildHeight;
                        finalMeasureNeedHeight += tempNeedChildHeight;

                        child.Measure(new Size(Math.Max(0, availableSize.Width), Math.Max(0, tempNeedChildHeight)));
                    }
                }
                else
                {
                    // Same even split as the first pass, so any custom section heights are
                    // discarded.
                    double eachHeight = (int)((availableSize.Height - usedHeight) / openedChildCount);

                    foreach (UIElement child in InternalChildren)
                    {
                        if (!(bool)child.GetValue(IsChildVisibleProperty))
                            continue;
                        double tempNeedChildHeight = 0;
                        if ((bool)child.GetValue(IsOpenedProperty))
                        {
                            double contentHeight = eachHeight;
                            if (InternalChildren.IndexOf(child) == openedChildCount - 1)
                                contentHeight = availableSize.Height - usedHeight - (openedChildCount - 1) * eachHeight;

                            child.SetValue(ContentDesizedHeightProperty, contentHeight);
                            tempNeedChildHeight = _headerHeight + contentHeight;
                        }
                        else
                        {
                            child.SetValue(ContentDesizedHeightProperty, DEFAULT_COLSED_CHILD_CONTENT_HEIGHT);
                            tempNeedChildHeight = _headerHeight;
                        }
                        tempGivenHeightDic[child] = tempNeedChildHeight;
                        finalMeasureNeedHeight += tempNeedChildHeight;

                        child.Measure(new Size(Math.Max(0, availableSize.Width), Math.Max(0, tempNeedChildHeight)));
                    }
                }

                prevOpenedChildCount = openedChildCount;
            }



            // Asks for the full available width and at least the available height, reporting more
            // only when the sections summed above exceed it.
            return new Size(availableSize.Width, Math.Max(availableSize.Height, finalMeasureNeedHeight));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Running top offset: recorded heights 140 and 141 place two children at y 0 and y
            // 140.
            double accumList = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (!(bool)child.GetValue(IsChildVisibleProperty))
                    continue;
                double tempGivenChildHeight = tempGivenHeightDic[child];
                child.Arrange(new Rect(0, Math.Max(0, accumList), Math.Max(0, finalSize.Width), Math.Max(0, tempGivenChildHeight)));

                accumList += tempGivenChildHeight;
            }

            return finalSize;
        }
    }
}
