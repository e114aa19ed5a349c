/*
 * Shows a templated child only when asked to: a ContentControl built from VirtualizingTemplate,
 * with the DataContext as its content. While VirtualizingEnable is true, the child is created when
 * VirtualizingCondition turns true and discarded when it turns false. Setting VirtualizingEnable
 * to false builds the child at once. The three change callbacks share the _isVirtualizing flag,
 * which records whether a generated child is present, and they replace Child directly. Because the
 * child's Content is assigned rather than bound, DataContext changes are forwarded by hand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelleVan.Common
{
    public class VirtualizingControl : Decorator
    {
        public static readonly DependencyProperty VirtualizingEnableProperty =
               DependencyProperty.Register(
               "VirtualizingEnable",
               typeof(bool),
               typeof(VirtualizingControl),
               new UIPropertyMetadata(true, OnVirtualizingEnableChanged));

        /// <summary>
        /// Set to true once a generated child has become Child and to false after it is removed. It
        /// keeps the enable and condition callbacks from building a second child.
        /// </summary>
        private bool _isVirtualizing;
        public VirtualizingControl()
        {
        }

        public override void BeginInit()
        {
            base.BeginInit();

            // The handler is attached here rather than in the constructor, so it is wired only
            // when BeginInit runs, as the XAML loader does, and each call adds one more
            // subscription.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(VirtualizingControl_DataContextChanged);
        }

        private void VirtualizingControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Forwards the new DataContext, because the child's Content was copied once at
            // creation and would otherwise keep the old value.
            if (this.Child != null)
            {
                (this.Child as ContentControl).Content = e.NewValue;
            }
        }

        //是否启用虚拟化
        public bool VirtualizingEnable
        {
            get { return (bool)GetValue(VirtualizingEnableProperty); }
            set { SetValue(VirtualizingEnableProperty, value); }
        }

        private static void OnVirtualizingEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingControl _this = d as VirtualizingControl;
            if (_this != null)
            {
                // Turning enable off builds the child right away from the current template,
                // whatever VirtualizingCondition is, unless one already exists.
                if (!(bool)e.NewValue && !_this._isVirtualizing)
                {
                    ContentControl vc = new ContentControl();
                    vc.ContentTemplate = _this.VirtualizingTemplate;
                    vc.Content = _this.DataContext;
                    _this.Child = vc;
                    _this._isVirtualizing = true;
                }
            }
        }

        public static readonly DependencyProperty VirtualizingTemplateProperty =
            DependencyProperty.Register(
            "VirtualizingTemplate",
            typeof(DataTemplate),
            typeof(VirtualizingControl),
            new UIPropertyMetadata(null, OnVirtualizingTemplateChanged));

        public DataTemplate VirtualizingTemplate
        {
            get { return (DataTemplate)GetValue(VirtualizingTemplateProperty); }
            set { SetValue(VirtualizingTemplateProperty, value); }
        }

        private static void OnVirtualizingTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingControl _this = d as VirtualizingControl;
            if (_this != null)
            {
                // A new template rebuilds the child whenever it should be shown, replacing any
                // existing child since _isVirtualizing is not checked here. Any non-template
                // value, including null, detaches the child after clearing its bindings.
                if (e.NewValue is DataTemplate)
                {
                    if (_this.VirtualizingCondition || !_this.VirtualizingEnable)
                    {
                        ContentControl vc = new ContentControl();
                        vc.ContentTemplate = (DataTemplate)e.NewValue;
                        vc.Content = _this.DataContext;
                        _this.Child = vc;
                        _this._isVirtualizing = true;
                    }
                }
                else
                {
                    if (_this.Child != null)
                    {
                        BindingOperations.ClearAllBindings(_this.Child);
                        _this.Child = null;
                    }
                    _this._isVirtualizing = false;
                }
            }
        }

        public static readonly DependencyProperty VirtualizingConditionProperty =
            DependencyProperty.Register(
            "VirtualizingCondition",
            typeof(bool),
            typeof(VirtualizingControl),
            new UIPropertyMetadata(false, OnVirtualizingConditionChanged));

        public bool VirtualizingCondition
        {
            get { return (bool)GetValue(VirtualizingConditionProperty); }
            set { SetValue(VirtualizingConditionProperty, value); }
        }

        private static void OnVirtualizingConditionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingControl _this = d as VirtualizingControl;
            if (_this != null)
            {
                // With enable off the condition is ignored and any existing child stays.
                if (!_this.VirtualizingEnable)
                    return;

                if ((bool)e.NewValue)
                {
                    // Turning the condition on builds the child only if a template is set and no
                    // child exists yet. Turning it off tears the child down.
                    if (_this.VirtualizingTemplate != null && !_this._isVirtualizing)
                    {
                        ContentControl vc = new ContentControl();
                        vc.ContentTemplate = _this.VirtualizingTemplate;
                        vc.Content = _this.DataContext;
                        _this.Child = vc;
                        _this._isVirtualizing = true;
                    }
                }
                else
                {
                    if (_this.Child != null)
                    {
                        BindingOperations.ClearAllBindings(_this.Child);
                        _this.Child = null;
                    }
                    _this._isVirtualizing = false;
                }
            }
        }
    }
}
