/*
 * Builds a ComboBox whose groups get bold headers, from optional settings held on the factory.
 * Create gets the box from the overridable CreateComboBox, then applies data context, style,
 * automation properties, tooltip and bindings. It then adds the group header, runs the PostCreate
 * callback and assigns Name last. Any setting left null or empty is skipped, and each Create call
 * yields a new box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
  public class CategoryComboBoxFactory : IFactory<Control>
  {
    public Style Style { get; set; }

    public string AutomationId { get; set; }

    public string AutomationName { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Invoked with the finished box after every other setting except Name, so it can overwrite
    /// style, bindings or tooltip.
    /// </summary>
    public Action<ComboBox> PostCreate { get; set; }

    /// <summary>
    /// Each entry binds its dependency property on the new box; null means no bindings at all.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Needs to be set from outside.")]
    public IDictionary<DependencyProperty, BindingBase> Bindings { get; set; }

    public object ToolTip { get; set; }

    /// <summary>
    /// When set, takes precedence over the data context passed to Create.
    /// </summary>
    public object DataContext { get; set; }

    public virtual Control Create(object dataContext)
    {
      ComboBox comboBox = CreateComboBox();
      SetDataContext(comboBox, dataContext);

      if (Style != null)
      {
        comboBox.Style = Style;
      }

      SetAutomationProperties(comboBox);
      SetToolTip(comboBox);
      SetBindings(comboBox);
      // Group header template: a bold TextBlock bound to the group's Name, which for WPF
      // collection view groups is the grouping key; headers appear only when the items' view is
      // grouped.
      var factory = new FrameworkElementFactory(typeof(TextBlock));
      factory.SetBinding(TextBlock.TextProperty, new Binding("Name"));
      factory.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
      DataTemplate template = new DataTemplate
      {
        VisualTree = factory
      };
      GroupStyle group = new GroupStyle();
      group.HeaderTemplate = template;
      comboBox.GroupStyle.Add(group);

      if (this.PostCreate != null)
      {
        this.PostCreate(comboBox);
      }

      // Applied after PostCreate, so a non-empty Name here replaces any name the callback set.
      if (comboBox != null && !string.IsNullOrEmpty(this.Name))
      {
        comboBox.Name = this.Name;
      }

      return comboBox;
    }

    /// <summary>
    /// Uses the factory's own DataContext first, then the argument; if both are null the box gets
    /// no local value and inherits one from its parent once placed in the tree.
    /// </summary>
    private void SetDataContext(ComboBox comboBox, object dataContext)
    {
      if (DataContext != null)
      {
        comboBox.DataContext = DataContext;
      }
      else if (dataContext != null)
      {
        comboBox.DataContext = dataContext;
      }
    }

    /// <summary>
    /// Override to supply a ComboBox subclass; the rest of Create configures whatever this returns.
    /// </summary>
    protected virtual ComboBox CreateComboBox()
    {
      return new ComboBox();
    }

    private void SetToolTip(ComboBox comboBox)
    {
      if (ToolTip != null)
      {
        comboBox.ToolTip = ToolTip;
      }
    }

    private void SetBindings(ComboBox comboBox)
    {
      if (Bindings == null)
      {
        return;
      }
      foreach (KeyValuePair<DependencyProperty, BindingBase> kvp in Bindings)
      {
        comboBox.SetBinding(kvp.Key, kvp.Value);
      }
    }

    private void SetAutomationProperties(ComboBox comboBox)
    {
      if (!string.IsNullOrEmpty(AutomationId))
      {
        AutomationProperties.SetAutomationId(comboBox, AutomationId);
      }

      if (!string.IsNullOrEmpty(AutomationName))
      {
        AutomationProperties.SetName(comboBox, AutomationName);
      }
    }
  }
}
