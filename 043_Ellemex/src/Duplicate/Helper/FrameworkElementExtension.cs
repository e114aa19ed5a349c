/*
 * Searches the WPF visual tree below an element through VisualTreeHelper, so it finds rendered
 * children, not logical content whose template has not been applied yet. FindChild returns the
 * first match in depth-first order, descending into a child's subtree before its next sibling;
 * Collect walks the whole tree and keeps every match.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Visual-tree lookups, depth-first in child order; the starting element is never tested.
    /// </summary>
    public static class FrameworkElementExtension
    {
        public static FrameworkElement FindChildByName(this FrameworkElement obj, string name)
        {
            // Elements with an empty Name match an empty name argument too.
            return FindChild(obj, e => e is FrameworkElement && ((FrameworkElement)e).Name == name) as FrameworkElement;
        }

        /// <summary>
        /// The first descendant of the type (or a type derived from it).
        /// </summary>
        public static DependencyObject FindChildByType(this DependencyObject obj, Type type)
        {
            return FindChild(obj, type.IsInstanceOfType);
        }

        /// <summary>
        /// Every descendant of the type, outer before inner.
        /// </summary>
        public static List<DependencyObject> FindChildsFromType(Type type, DependencyObject obj)
        {
            var found = new List<DependencyObject>();
            Collect(obj, type, found);
            return found;
        }

        private static DependencyObject FindChild(DependencyObject obj, Func<DependencyObject, bool> match)
        {
            // A null start yields null rather than an exception.
            if (obj == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // A matching child is returned before its own children are searched, so an outer
                // match hides inner ones.
                if (match(child))
                {
                    return child;
                }
                var inner = FindChild(child, match);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        private static void Collect(DependencyObject obj, Type type, List<DependencyObject> found)
        {
            if (obj == null)
            {
                return;
            }
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // The search continues into a matched child, so nested matches are collected as
                // well.
                if (type.IsInstanceOfType(child))
                {
                    found.Add(child);
                }
                Collect(child, type, found);
            }
        }
    }
}
