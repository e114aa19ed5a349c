/*
 * A slider that can get its auto tooltip text from an IValueConverter set through the
 * AutoToolTipConverter dependency property. When tooltip content is requested, the current Value
 * is converted to a string with the current culture. With no converter set, the base class builds
 * the content.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using Elnolin.Helper;

namespace Elnolin.Controls
{
    public class AutoToolTipSlider : VariableToolTipSlider
    {
        protected override void ProcessAutoToolTipContent()
        {
            if (AutoToolTipConverter != null)
            {
                // Because of the as cast, a converter that returns something other than a string
                // leaves Content null.
                AutoToolTip.Content = (AutoToolTipConverter.Convert(Value, typeof(string), null, CultureInfo.CurrentCulture) as string);
            }
            else
            {
                base.ProcessAutoToolTipContent();
            }
        }


        public IValueConverter AutoToolTipConverter
        {
            get { return (IValueConverter)GetValue(AutoToolTipConverterProperty); }
            set { SetValue(AutoToolTipConverterProperty, value); }
        }

        public static readonly DependencyProperty AutoToolTipConverterProperty =
            DependencyProperty.Register("AutoToolTipConverter", typeof(IValueConverter), typeof(AutoToolTipSlider));
    }


}
