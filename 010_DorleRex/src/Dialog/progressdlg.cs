/*
 * A progress dialog whose window refuses to close until the owner sets IsFinished. If cancelling
 * is allowed, the first early close attempt becomes a one-time cancel request: it raises Cancelled
 * and disables the close button. The button is found by searching the visual tree, first for the
 * name CloseButton and then for the first button under the dialog frame. Dragging with the left
 * button held moves the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace DorleRex.Dialog
{
    /// <summary>
    /// Interaction logic for ProgressDlg.xaml
    /// </summary>
    public partial class ProgressDlg : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>
        /// IsCancelEnabled is set before the XAML loads, and the dialog is its own DataContext, so
        /// XAML bindings read these properties.
        /// </summary>
        public ProgressDlg(bool bCanCancel)
        {
            IsCancelEnabled = bCanCancel;
            InitializeComponent();

            DataContext = this;
        }

        public bool IsFinished { get; set; }
        public bool IsCancelEnabled { get; set; }
        public bool IsCancelled { get; private set; }

        public event EventHandler Cancelled;

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!IsFinished)
            {
                // Every close before IsFinished is vetoed; the owner must set IsFinished and close
                // again for the window to actually close.
                e.Cancel = true;

                // The IsCancelled check makes later close attempts silent, so Cancelled fires at
                // most once.
                if (this.IsCancelEnabled && !this.IsCancelled)
                {
                    this.IsCancelled = true;

                    this.DisableCloseButton();

                    if (Cancelled != null)
                    {
                        Cancelled(this, EventArgs.Empty);
                    }
                }
                return;
            }
            base.OnClosing(e);
        }

        private void DisableCloseButton()
        {
            ButtonBase btn = (FindButton(this, "CloseButton") ??
                              FindButton(DialogFrame, null));

            if (btn != null)
            {
                btn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Depth-first search: each child is tested before its own subtree, and a null name matches
        /// the first button reached.
        /// </summary>
        static ButtonBase FindButton(DependencyObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int index = 0; index < childrenCount; ++index)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);

                ButtonBase buttonBase = child as ButtonBase;

                if (buttonBase != null)
                {
                    if (name == null || string.Equals(buttonBase.Name, name, StringComparison.Ordinal))
                    {
                        return buttonBase;
                    }
                }

                ButtonBase result = FindButton(child, name);

                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    String typeName = e.OriginalSource.GetType().FullName;
                    // A press that starts on this element type does not start a drag; any
                    // exception while reading the type is swallowed and the drag goes ahead.
                    if (typeName.Equals("System.Windows.Documents.Button"))
                    {
                        return;
                    }
                }
                catch (Exception)
                {

                }
                this.DragMove();
            }
        }
    }
}
