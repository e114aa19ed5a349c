using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace BraveRex.Controls
{
    public static class DependencyObjectExtensions
    {
        public static T TryFindAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            return TryFindAncestor<T>(item, x => true);
        }
        public static T TryFindAncestor<T>(this DependencyObject item, Predicate<T> match) where T : DependencyObject
        {
            return TryFindAncestor<T>(item, null, match);
        }
        /// <summary>
        /// Starts from the parent, so item itself is never a match. The search stops with null on
        /// reaching commonAncestor, so nothing at or above it is returned.
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item,
                                           DependencyObject commonAncestor,
                                           Predicate<T> match)
                                     where T : DependencyObject
        {
            // Checked up front so a null predicate fails even when item has no ancestors.
            if (match == null)
                throw new ArgumentNullException("match");

            // Walks the visual tree where possible and falls back to the logical tree,
            // so that elements like Border that aren't logical nodes are handled too.
            while (item != null)
            {
                // Move one level up in the visual tree.
                if (item is Visual)
                    item = VisualTreeHelper.GetParent(item);
                else
                    item = LogicalTreeHelper.GetParent(item);

                // Compared after each step up, so passing null as commonAncestor never stops the
                // walk early; the loop ends at the root instead.
                if (item == commonAncestor)
                    return null;

                T tItem = item as T;
                if ((tItem != null) && match(tItem))
                    return tItem;
            }
            return null;
        }

        public static T TryFindSelfOrAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            var result = item as T;
            if (result != null)
                return result;

            return TryFindAncestor<T>(item);
        }

        /// <summary>
        /// For Show, a window that is already visible is left alone so it is not re-shown. A window
        /// with no handle passes IntPtr.Zero to the native call.
        /// </summary>
        public static void ShowWindow(this DependencyObject window, ShowWindowCommand cmdShow)
        {
            IntPtr winHwnd = GetHandle(window);
            if (cmdShow == ShowWindowCommand.Show && NativeMethods.IsWindowVisible(winHwnd))
                return;
            NativeMethods.ShowWindow(winHwnd, (int)cmdShow);
        }

        /// <summary>
        /// Returns the window handle of the given window.  If the window has not yet been 
        /// shown, the handle may not yet be created.  This method cannot force the handle
        /// to be created, however -- refer to the MSDN article 
        /// "Interoperating with Win32 in Windows Presentation Foundation":
        /// http://msdn.microsoft.com/en-us/library/ms751765.aspx 
        /// </summary>
        public static IntPtr GetHandle(this DependencyObject window)
        {
            // Returns IntPtr.Zero when the window is null or has no HwndSource yet; callers must
            // handle a zero handle.
            if (window != null)
            {
                HwndSource hwndSrc = PresentationSource.FromDependencyObject(window) as HwndSource;
                if (hwndSrc != null)
                    return hwndSrc.Handle;

                // The window HWND may not have been created yet.
                Trace.Fail("unable to get window handle");
            }
            else
                Trace.TraceWarning("calling GetHandle() extension method on null window");
            return IntPtr.Zero;
        }
    }
}
