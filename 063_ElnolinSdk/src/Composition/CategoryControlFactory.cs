/*
 * Configures a control supplied by the CreateControl delegate with the same optional settings as
 * the combo-box factory, minus the group header. Create applies data context, style, automation
 * properties, tooltip and bindings, then the PostCreate callback, then Name. Settings that are
 * null or empty are skipped, and each Create call asks the delegate for a new control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
  public class CategoryControlFactory : IFactory<Control>
  {
    public Style Style { get; set; }

    public string AutomationId { get; set; }

    /// <summary>
    /// Must be set before Create, which invokes it without a null check; it decides the concrete
    /// control type.
    /// </summary>
    public Func<Control> CreateControl { get; set; }

    public string AutomationName { get; set; }

    public string Name { get; set; }

    public Action<Control> PostCreate { get; set; }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Needs to be set from outside.")]
    public IDictionary<DependencyProperty, BindingBase> Bindings { get; set; }

    public object ToolTip { get; set; }

    public object DataContext { get; set; }

    public virtual Control Create(object dataContext)
    {
      Control comboBox = CreateControl();
      SetDataContext(comboBox, dataContext);

      if (Style != null)
      {
        comboBox.Style = Style;
      }

      SetAutomationProperties(comboBox);
      SetToolTip(comboBox);
      SetBindings(comboBox);

      // The callback sees the control fully configured except for Name, which is assigned
      // afterwards and wins over any name the callback gives.
      if (this.PostCreate != null)
      {
        this.PostCreate(comboBox);
      }

      if (comboBox != null && !string.IsNullOrEmpty(this.Name))
      {
        comboBox.Name = this.Name;
      }

      return comboBox;
    }

    /// <summary>
    /// The factory's DataContext beats the argument: with DataContext set to vm and Create(other),
    /// the control gets vm; with it null, it gets other.
    /// </summary>
    private void SetDataContext(Control comboBox, object dataContext)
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

    private void SetToolTip(Control comboBox)
    {
      if (ToolTip != null)
      {
        comboBox.ToolTip = ToolTip;
      }
    }

    private void SetBindings(Control comboBox)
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

    private void SetAutomationProperties(Control comboBox)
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
