/*
 * Finds named template parts of dialog frames: the icon Image, the icon SvgViewbox and the footer
 * ContentPresenter. Each lookup calls ApplyTemplate first, so it works before the frame is loaded.
 * It returns null for a null frame, a missing template, or a part of another type.
 */
using System.Windows.Controls;
using SharpVectors.Converters;

namespace CommonUI.Controls
{
    internal static class ShellDialogFrameParts
    {
        public static Image FindDialogIconImage(ShellDialogTitledFrame frame)
        {
            if (frame == null)
                return null;

            frame.ApplyTemplate();
            return frame.Template?.FindName("DialogIconImage", frame) as Image;
        }

        public static SvgViewbox FindDialogIconSvg(ShellDialogTitledFrame frame)
        {
            if (frame == null)
                return null;

            frame.ApplyTemplate();
            return frame.Template?.FindName("DialogIconSvg", frame) as SvgViewbox;
        }

        public static ContentPresenter FindFooterContentPresenter(Control frame)
        {
            if (frame == null)
                return null;

            frame.ApplyTemplate();
            return frame.Template?.FindName("FooterContentPresenter", frame) as ContentPresenter;
        }
    }
}
