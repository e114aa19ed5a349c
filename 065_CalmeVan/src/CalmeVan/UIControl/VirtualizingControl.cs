/*
 * A Decorator that builds its content only under certain conditions. Its Child is a ContentControl
 * made from VirtualizingTemplate, with the DataContext as content. The child is built at once when
 * VirtualizingEnable is false, or when VirtualizingCondition turns true while enabling is on. It
 * is removed, with its bindings cleared, when the condition turns false or the template is
 * removed. _isVirtualizing records whether a built child is present, so later changes don't build
 * it twice. DataContext changes are forwarded to the child's Content.
 */
namespace CalmeVan.UIControl
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class VirtualizingControl : System.Windows.Controls.Decorator
    {
        #region Dependency

        public static readonly DependencyProperty VirtualizingEnableProperty =
            DependencyProperty.Register("VirtualizingEnable", typeof(bool), typeof(VirtualizingControl),
                                                new UIPropertyMetadata(true, OnVirtualizingEnableChanged));

        public static readonly DependencyProperty VirtualizingTemplateProperty =
            DependencyProperty.Register("VirtualizingTemplate", typeof(DataTemplate), typeof(VirtualizingControl),
                                                new UIPropertyMetadata(null, OnVirtualizingTemplateChanged));

        public static readonly DependencyProperty VirtualizingConditionProperty =
            DependencyProperty.Register("VirtualizingCondition", typeof(bool), typeof(VirtualizingControl),
                                                new UIPropertyMetadata(false, OnVirtualizingConditionChanged));

        #endregion

        #region Fields

        /// <summary>
        /// Set to true whenever this class installs a child, and reset to false when it removes the
        /// child.
        /// </summary>
        private bool _isVirtualizing = false;

        public override void BeginInit()
        {
            base.BeginInit();
            // The handler is attached in BeginInit, which XAML loading calls, so forwarding only
            // happens for instances that went through BeginInit.
            DataContextChanged += new DependencyPropertyChangedEventHandler(VirtualizingControl_DataContextChanged);
        }

        private void VirtualizingControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Child != null)
            {
                (Child as System.Windows.Controls.ContentControl).Content = e.NewValue;
            }
        }

        #endregion

        #region Properties

        public bool VirtualizingEnable
        {
            get { return (bool)GetValue(VirtualizingEnableProperty); }
            set { SetValue(VirtualizingEnableProperty, value); }
        }

        private static void OnVirtualizingEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingControl control = d as VirtualizingControl;
            if (control != null)
            {
                bool value = (bool)e.NewValue;
                // Disabling builds the child right away, whatever the condition is, unless one
                // already exists. Re-enabling does nothing, so the existing child stays.
                if (!value && !control._isVirtualizing)
                {
                    ContentControl contentPresenter = new ContentControl();
                    contentPresenter.ContentTemplate = control.VirtualizingTemplate;
                    contentPresenter.Content = control.DataContext;
                    control.Child = contentPresenter;
                    control._isVirtualizing = true;
                }
            }
        }

        public DataTemplate VirtualizingTemplate
        {
            get { return (DataTemplate)GetValue(VirtualizingTemplateProperty); }
            set { SetValue(VirtualizingTemplateProperty, value); }
        }

        private static void OnVirtualizingTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingControl control = d as VirtualizingControl;
            if (control != null)
            {
                if ((e.NewValue is DataTemplate))
                {
                    // 가상화 된상태이거나 virtualzing을 하지 사용할때 별도의 절차 필요
                    if (control.VirtualizingCondition || !control.VirtualizingEnable)
                    {
                        ContentControl contentPresenter = new ContentControl();
                        contentPresenter.ContentTemplate = (DataTemplate)e.NewValue;
                        contentPresenter.Content = control.DataContext;
                        control.Child = contentPresenter;
                        control._isVirtualizing = true;
                        return;
                    }
                }
                else
                {
                    // A template cleared to null removes the child whether or not enabling is on.
                    if (control.Child != null)
                    {
                        BindingOperations.ClearAllBindings(control.Child);
                        control.Child = null;
                    }
                    control._isVirtualizing = false;
                }
            }
        }

        public bool VirtualizingCondition
        {
            get { return (bool)GetValue(VirtualizingConditionProperty); }
            set { SetValue(VirtualizingConditionProperty, value); }
        }

        private static void OnVirtualizingConditionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingControl control = d as VirtualizingControl;
            if (control != null)
            {
                // While enabling is off, the child is managed only by the Enable and template
                // handlers, so condition changes are ignored.
                if (!control.VirtualizingEnable)
                {
                    return;
                }

                bool value = (bool)e.NewValue;
                if (value)
                {
                    // With no template yet, a true condition builds nothing; setting the template
                    // later builds the child through OnVirtualizingTemplateChanged.
                    if (control.VirtualizingTemplate != null && !control._isVirtualizing)
                    {
                        ContentControl contentPresenter = new ContentControl();
                        contentPresenter.ContentTemplate = control.VirtualizingTemplate;
                        contentPresenter.Content = control.DataContext;
                        control.Child = contentPresenter;
                        control._isVirtualizing = true;
                        return;
                    }
                }
                else
                {
                    if (control.Child != null)
                    {
                        // Bindings on the child are cleared before it is detached, so the dropped
                        // element no longer tracks its sources.
                        BindingOperations.ClearAllBindings(control.Child);
                        control.Child = null;
                    }
                    control._isVirtualizing = false;
                }
            }
        }

        #endregion
    }
}
