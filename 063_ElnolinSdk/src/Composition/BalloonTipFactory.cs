/*
 * Builds a balloon tip control holding a single TextBlock, driven by settable properties a caller
 * fills in before calling Create. Create constructs the control, then applies data context,
 * automation properties and bindings in that order, so any binding in Bindings replaces a value
 * set earlier on the same property.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class BalloonTipFactory : IFactory<Control>
    {
        public Style Style { get; set; }

        public string AutomationId { get; set; }
        public string AutomationName { get; set; }

        public string Text { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public double TextWidth { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Needs to be set from outside.")]
        public IDictionary<DependencyProperty, BindingBase> Bindings { get; set; }

        public object DataContext { get; set; }
        

        /// <summary>
        /// Each call returns a new control; Style, Text, TextWidth and TextWrapping are read as
        /// they stand at call time.
        /// </summary>
        public Control Create(object dataContext)
        {
            var balloonTip = new Ellemex.Library.Controls.BalloonTip { Style = Style };
            balloonTip.Content = new TextBlock {Text = Text, Width = TextWidth, TextWrapping = TextWrapping};

            SetDataContext(balloonTip, dataContext);
            SetAutomationProperties(balloonTip);
            SetBindings(balloonTip);

            return balloonTip;
        }
        
        /// <summary>
        /// The factory's own DataContext wins over the argument; if both are null nothing is set
        /// and the control keeps inheriting its data context from the tree.
        /// </summary>
        private void SetDataContext(FrameworkElement balloonTip, object dataContext)
        {
            if (DataContext != null)
            {
                balloonTip.DataContext = DataContext;
            }
            else if (dataContext != null)
            {
                balloonTip.DataContext = dataContext;
            }
        }
        
        /// <summary>
        /// Null Bindings means no bindings; each key is a target property on the balloon tip
        /// itself, not on the inner TextBlock.
        /// </summary>
        private void SetBindings(FrameworkElement balloonTip)
        {
            if (Bindings == null)
            {
                return;
            }
            foreach (var binding in Bindings)
            {
                balloonTip.SetBinding(binding.Key, binding.Value);
            }
        }

        private void SetAutomationProperties(DependencyObject instance)
        {
            if (!string.IsNullOrEmpty(AutomationId))
            {
                AutomationProperties.SetAutomationId(instance, AutomationId);
            }
            if (!string.IsNullOrEmpty(AutomationName))
            {
                AutomationProperties.SetName(instance, AutomationName);
            }
        }
    }
}
