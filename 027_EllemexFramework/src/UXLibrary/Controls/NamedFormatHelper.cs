using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Ellemex.Framework.UXLibrary.Extensions;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Defines a named format.
    /// </summary>
    [ContentProperty("Arguments")]
    [DefaultProperty("Value")]
    public class NamedFormatHelper : InvisibleHelperElement
    {
        // Descriptor for monitoring argument property changes
        private static readonly DependencyPropertyDescriptor NamedFormatParamKeyDescriptor =
            DependencyPropertyDescriptor.FromProperty(NamedFormatArgument.KeyProperty, typeof(NamedFormatArgument));

        // Descriptor for monitoring argument property changes
        private static readonly DependencyPropertyDescriptor NamedFormatParamValueDescriptor =
            DependencyPropertyDescriptor.FromProperty(NamedFormatArgument.ValueProperty, typeof(NamedFormatArgument));

        private readonly List<NamedFormatArgument> hookedArguments = new List<NamedFormatArgument>();

        /// <summary>
        /// This is the output. UpdateValue overwrites it after any format, default, flag or
        /// argument change, so a value set directly here does not last.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof (string), typeof (NamedFormatHelper));

        public static readonly DependencyProperty NamedFormatProperty =
            DependencyProperty.Register("NamedFormat", typeof (string), typeof (NamedFormatHelper),
                                        new UIPropertyMetadata(OnFormatChanged));

        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof (string), typeof (NamedFormatHelper),
                                        new FrameworkPropertyMetadata(OnFormatChanged));

        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.Register("DefaultValue", typeof (string), typeof (NamedFormatHelper),
                                        new FrameworkPropertyMetadata(OnFormatChanged));

        public static readonly DependencyProperty AllowForeignTagsProperty =
            DependencyProperty.Register("AllowForeignTags", typeof (bool), typeof (NamedFormatHelper),
                                        new UIPropertyMetadata(false, OnFormatChanged));

        /// <summary>
        /// Creates a new instance of <see cref="NamedFormatHelper"/>.
        /// </summary>
        /// <exception cref="FrameworkException">Cannot initialize property descriptors.</exception>
        public NamedFormatHelper()
        {
            // FromProperty returns null when it cannot resolve the property, and the change
            // tracking for arguments below depends on both descriptors.
            if (NamedFormatParamKeyDescriptor == null || NamedFormatParamValueDescriptor == null)
            {
                throw new FrameworkException("Cannot initialize property descriptors");
            }
            // Arguments is the ContentProperty, so XAML child elements are added here after
            // construction and each addition goes through OnCollectionChanged.
            Arguments = new ObservableCollection<NamedFormatArgument>();
            Arguments.CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Gets the current value of the named format.
        /// </summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets the collection of arguments which can be used within the named format string.
        /// </summary>
        public ObservableCollection<NamedFormatArgument> Arguments
        {
            get; private set;
        }

        /// <summary>
        /// Exposing the arguments as logical children lets them inherit DataContext, so bindings on
        /// their Key and Value resolve.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                return Arguments.GetEnumerator();
            }
        }

        /// <summary>
        /// Gets or sets the named format string which can contain named arguments, e.g. <c>"Hello {name}!"</c>.
        /// </summary>
        /// <remarks>
        /// <para>The names can be specified as XAML content within the <see cref="NamedFormatHelper"/> element; for example</para>
        /// <example>
        /// <code>
        /// &lt;uxc:NamedFormatHelper NamedFormat="Hello {name}!"&gt;
        ///     &lt;uxc:NamedFormatArgument Key="name" Value="{Binding Path=MyProperty}" /&gt;
        /// &lt;/uxc:NamedFormatHelper&gt;
        /// </code>
        /// </example>
        /// </remarks>
        public string NamedFormat
        {
            get { return (string)GetValue(NamedFormatProperty); }
            set { SetValue(NamedFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the format string which can contain positional arguments, e.g. <c>"Hello {0}!"</c>.
        /// </summary>
        /// <remarks>
        /// <para>Positional parameters can be specified as <c>{0}</c>, <c>{1}</c>, and so on...</para>
        /// </remarks>
        /// <example>
        /// <code>
        /// &lt;uxc:NamedFormatHelper Format="Hello {0}!"&gt;
        ///     &lt;uxc:NamedFormatArgument Value="{Binding Path=MyProperty}" /&gt;
        /// &lt;/uxc:NamedFormatHelper&gt;
        /// </code>
        /// </example>
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// Used when neither format is set, when the named format returns null, or when the
        /// positional format throws a FormatException.
        /// </summary>
        public string DefaultValue
        {
            get { return (string)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        /// <summary>
        /// Passed straight to TryNamedFormat. It defaults to false.
        /// </summary>
        public bool AllowForeignTags
        {
            get { return (bool)GetValue(AllowForeignTagsProperty); }
            set { SetValue(AllowForeignTagsProperty, value); }
        }

        /// <summary>
        /// Shared callback for NamedFormat, Format, DefaultValue and AllowForeignTags. A change to
        /// any of them recomputes Value.
        /// </summary>
        private static void OnFormatChanged(DependencyObject self, DependencyPropertyChangedEventArgs e)
        {
            ((NamedFormatHelper)self).UpdateValue();
        }

        /// <summary>
        /// A Replace supplies both NewItems and OldItems, so the new item is hooked up before the
        /// old one is detached. Value is recomputed after every collection change.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action != NotifyCollectionChangedAction.Move)
            {
                foreach (var obj in e.NewItems)
                {
                    if (obj is NamedFormatArgument)
                    {
                        hookedArguments.Add((NamedFormatArgument)obj);
                        AddLogicalChild(obj);
                        AddVisualChild(obj as NamedFormatArgument);
                        // After this, a later change to the argument's Key or Value also
                        // recomputes the result.
                        NamedFormatParamKeyDescriptor.AddValueChanged(obj, OnArgumentChanged);
                        NamedFormatParamValueDescriptor.AddValueChanged(obj, OnArgumentChanged);
                    }
                }
            }

            // A Clear (Reset) names no old items, so the hooked ones are detached.
            IList oldItems = e.Action == NotifyCollectionChangedAction.Reset ? hookedArguments.ToList() : e.OldItems;
            if (oldItems != null && e.Action != NotifyCollectionChangedAction.Move)
            {
                foreach (var obj in oldItems)
                {
                    if (obj is NamedFormatArgument)
                    {
                        // Detached in the reverse order of attachment, ending with the logical
                        // parent link.
                        NamedFormatParamValueDescriptor.RemoveValueChanged(obj, OnArgumentChanged);
                        NamedFormatParamKeyDescriptor.RemoveValueChanged(obj, OnArgumentChanged);
                        RemoveVisualChild(obj as NamedFormatArgument);
                        RemoveLogicalChild(obj);
                        hookedArguments.Remove((NamedFormatArgument)obj);
                    }
                }
            }
            UpdateValue();
        }

        private void OnArgumentChanged(object sender, EventArgs e)
        {
            UpdateValue();
        }

        /// <summary>
        /// NamedFormat takes precedence. Format is used only when NamedFormat is null, and with
        /// both null the result is DefaultValue.
        /// </summary>
        private void UpdateValue()
        {
            if (NamedFormat != null)
            {
                // Arguments with a null Key are dropped. Two arguments with the same non-null Key
                // make ToDictionary throw ArgumentException, which is not caught here.
                var dictionary = Arguments.Where(arg => arg.Key != null).ToDictionary(arg => arg.Key, arg => arg.Value);
                // A null result from TryNamedFormat falls back to DefaultValue.
                Value = NamedFormat.TryNamedFormat(dictionary, AllowForeignTags) ?? DefaultValue;
            }
            else if (Format != null)
            {
                // Positional arguments follow collection order and ignore keys. For example, "{0}
                // of {1}" with values "3" and "10" gives "3 of 10".
                var arguments = new object[Arguments.Count];
                for (var i = 0; i < Arguments.Count; i++)
                {
                    arguments[i] = Arguments[i].Value;
                }
                try
                {
                    // An index beyond the argument count, for example "{2}" with two arguments,
                    // throws FormatException and falls back to DefaultValue.
                    Value = string.Format(CultureInfo.CurrentCulture, Format, arguments);
                }
                catch (FormatException)
                {
                    Value = DefaultValue;
                }
            }
            else
            {
                Value = DefaultValue;
            }
        }
    }
}
