/*
 * Anchors a full-screen quick-show display window, initializing it on the first read of Child when
 * none exists yet and returning it with its concrete type.
 */
using System.Windows;
using Elnolin.Controls;

namespace Elnolin.Views
{
    public class FullScreenQuickShowOnscreenControl : Anchor
    {
        public FullScreenQuickShowOnscreenControl()
        { }

        public FullScreenQuickShowOnscreenDisplay Child
        {
            get
            {
                if (base.Child == null)
                {
                    InitializeChild();
                }
                // The cast throws if base.Child holds some other window type.
                return (FullScreenQuickShowOnscreenDisplay) base.Child;
            }
        }

        protected override Window CreateChild()
        {
            return new FullScreenQuickShowOnscreenDisplay();
        }
    }
}
