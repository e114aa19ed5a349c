/*
 * Walks WPF element trees upward to find an ancestor of a requested type, and turns an element
 * into its native window handle so Win32 calls can show or hide it. The TryFindAncestor overloads
 * all forward to the one taking a common ancestor, which does the walk. ShowWindow depends on
 * GetHandle, which returns IntPtr.Zero when there is no handle.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Generic tree-related extension methods
    /// </summary>
    public static class DependencyObjectExtensions
    {
        public static T TryFindAncestor<T>(this DependencyObject item)
            where T : DependencyObject
        {
            return item.TryFindAncestor<T>(x => true);
        }

        public static T TryFindAncestor<T>(this DependencyObject item, System.Predicate<T> match)
            where T : DependencyObject
        {
            // A null common ancestor means the walk stops only at the tree root, where the parent
            // becomes null and matches it.
            return item.TryFindAncestor<T>(null, match);
        }


        /// <param name="match">Find first ancestor satisfy match.</param>
        public static T TryFindAncestor<T>(this DependencyObject item, DependencyObject commonAncestor, System.Predicate<T> match)
            where T : DependencyObject
        {
            if (match == null)
                throw new System.ArgumentNullException("match");

            while (item != null)
            {
                // Visual elements climb the visual tree and other objects fall back to the logical
                // tree. The start item itself is never tested, because the step to the parent
                // comes before the match check.
                if (item is Visual)
                    item = VisualTreeHelper.GetParent(item);
                else
                    item = LogicalTreeHelper.GetParent(item);

                // Reaching the common ancestor ends the search without testing it, so it acts as
                // an exclusive upper bound.
                if (ReferenceEquals(item, commonAncestor))
                    return default(T);

                T dependencyObject = item as T;
                if (dependencyObject != null && match(dependencyObject))
                    return dependencyObject;
            }

            return default(T);
        }

        public static T TryFindSelfOrAncestor<T>(this DependencyObject item)
            where T : DependencyObject
        {
            T dependencyObject = item as T;
            if (dependencyObject != null)
                return dependencyObject;

            return item.TryFindAncestor<T>();
        }


        /// <summary>
        /// Shows or hides Window pretty without introducing new dependency, takes a DependencyObject
        /// and calls GetHandle()
        /// </summary>
        public static void ShowWindow(this DependencyObject window, ShowWindowCommand cmdShow)
        {
            IntPtr hwnd = window.GetHandle();

            // A show request for a window that is already visible is skipped, but every other
            // command always reaches the native call.
            if (cmdShow == ShowWindowCommand.Show && NativeMethods.IsWindowVisible(hwnd))
                return;

            NativeMethods.ShowWindow(hwnd, (int)cmdShow);
        }

        /// <summary>
        /// Gets the window handle
        /// </summary>
        /// <returns>window handle that any win32 call can define</returns>
        public static IntPtr GetHandle(this DependencyObject window)
        {
            if (window != null)
            {
                // Only elements hosted in an HwndSource have a handle. In every other case a
                // failure is traced and IntPtr.Zero is returned.
                var hwndSource = PresentationSource.FromDependencyObject(window) as HwndSource;
                if (hwndSource != null)
                    return hwndSource.Handle;
                else
                    Trace.Fail("unable to get window handle");
            }
            else
                Trace.TraceWarning("calling GetHandle() extension method on null window");

            return IntPtr.Zero;
        }
    }
}
