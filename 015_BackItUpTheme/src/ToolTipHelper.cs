/*
 * Builds WPF ToolTip objects from a ToolTipData instance. The data becomes the tooltip's
 * DataContext and its Description becomes the accessibility name. Templates other than Simple and
 * Standard get a shared style from application resources. Every tooltip's visibility is bound to
 * the application-wide IsToolTipsEnabled setting.
 */
using BackItUp.Theme.Converters;
using BackItUp.Theme.CustomControl;
using Utilities;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace BackItUp.Theme
{
    public class ToolTipHelper
    {
        /// <summary>
        /// Create the Tooltip according to given data
        /// </summary>
        public static ToolTip CreateTooltip(ToolTipData toolTipData, ToolTipTemplateType type)
        {
            // With no running WPF Application there are no resources to look up, so null is
            // returned and callers must handle it.
            if (Application.Current == null)
            {
                return null;
            }

            //Create tooltip
            ToolTip toolTipCurrent = new ToolTip();
            toolTipCurrent.DataContext = toolTipData;
            // toolTipData must not be null; its Description is read here.
            AutomationProperties.SetName(toolTipCurrent, toolTipData.Description);

            // Add style if needed
            if (type != ToolTipTemplateType.Simple && type != ToolTipTemplateType.Standard)
            {
                // TryFindResource returns null when the key is missing, and the as-cast also
                // yields null for a non-Style resource, so the tooltip then keeps its default
                // style.
                toolTipCurrent.Style = Application.Current.TryFindResource("ToolTipStandardStyle_global") as Style;
            }

            //add setting to check whether tooltip is to be shown
            Binding bind1 = new Binding();
            // Visibility comes from AppSettings.Instance through the converter, not from a fixed
            // value, so the setting controls whether these tooltips appear.
            bind1.Source = AppSettings.Instance;
            bind1.Path = new PropertyPath("IsToolTipsEnabled");
            bind1.Converter = new ObjectToVisibilityConverter();
            toolTipCurrent.SetBinding(ToolTip.VisibilityProperty, bind1);
            return toolTipCurrent;
        }

        public static ToolTip CreateTooltip(ToolTipData toolTipData)
        {
            // Standard is excluded from the style step, so tooltips made here never receive the
            // global style.
            return CreateTooltip(toolTipData, ToolTipTemplateType.Standard);
        }
    }
}
