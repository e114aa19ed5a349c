/*
 * Walks a WPF element's parent chain to find an ancestor of a given type. It also reaches the
 * native window behind an element so it can be shown through Win32 calls. At each step the walk
 * uses the visual tree for Visual objects and the logical tree for everything else, so a search
 * can pass from visuals into non-visual content elements. GetHandle supplies the HWND that
 * ShowWindow passes to WinAPI.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Diagnostics;
using Utilities.Common;

namespace BackItUp.Infrastructure.Extensions
{
    public static class DependencyObjectExtensions
    {
        public static T TryFindAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            return TryFindAncestor(item, (T x) => true);
        }
        public static T TryFindAncestor<T>(this DependencyObject item, Predicate<T> match) where T : DependencyObject
        {
            return TryFindAncestor(item, null, match);
        }
        /// <summary>
        /// The search starts at the parent, so item itself is never tested against T or match.
        /// </summary>
        public static T TryFindAncestor<T>(
            this DependencyObject item,
            DependencyObject commonAncestor,
            Predicate<T> match)
            where T : DependencyObject
        {
            while (item != null)
            {
                if (item is Visual)
                {
                    item = VisualTreeHelper.GetParent(item);
                }
                else
                {
                    item = LogicalTreeHelper.GetParent(item);
                }
                // With commonAncestor null, reaching the root makes GetParent return null. That
                // null equals commonAncestor, so null is returned here before the loop condition
                // is checked again.
                if (item == commonAncestor)
                {
                    // We didn't find it.
                    return null;
                }
                T t = item as T;
                // A null match is rejected only once an ancestor of type T is actually reached. If
                // no T exists on the chain, null is returned without an exception.
                if (t != null && match == null)
                {
                    throw new ArgumentNullException("match");
                }
                if (t != null && match(t))
                {
                    return t;
                }
            }
            // If we got here, there's no such object.
            return null;
        }

        public static T TryFindSelfOrAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            // TryFindAncestor skips the starting element, so it is checked here first. For
            // example, a Window passed with T = Window returns itself.
            if (item is T)
                return item as T;
            else
                return TryFindAncestor<T>(item);
        }

        /// <summary>
        /// Show window by cmdShow.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="cmdShow"></param>
        public static void ShowWindow(this DependencyObject window, ShowWindowCommand cmdShow)
        {
            IntPtr handle = window.GetHandle();
            // A Show command on a window that is already visible returns without any Win32 call.
            // Every other command is always passed through.
            if (cmdShow == ShowWindowCommand.Show)
            {
                if (WinAPI.IsWindowVisible(handle))
                {
                    return;
                }
            }
            WinAPI.ShowWindow(handle, (int)cmdShow);
        }

        /// <summary>
        /// Get window handle.
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static IntPtr GetHandle(this DependencyObject window)
        {
            HwndSource hwnd = PresentationSource.FromDependencyObject(window) as HwndSource;
            if (hwnd != null)
            {
                return hwnd.Handle;
            }
            // FromDependencyObject gives no HwndSource when the element is not connected to a
            // presentation source. In that case the failure is reported through Trace and
            // IntPtr.Zero is returned.
            Trace.Fail("unable to get window handle");
            return IntPtr.Zero;
        }
    }
}
