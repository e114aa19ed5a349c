/*
 * Produces a string in Value from either a named-placeholder template (NamedFormat) or a
 * positional string.Format template (Format), filling it from the Arguments collection of
 * key/value items declared as its XAML content. NamedFormat takes precedence when both are set,
 * and DefaultValue is used when neither is set or formatting fails. Recalculation is triggered
 * from three places: property-changed callbacks on the template, default and foreign-tag
 * properties, the collection's CollectionChanged handler, and per-argument Key and Value change
 * hooks registered through property descriptors. hookedArguments mirrors the hooked items so that
 * a Reset, which lists no old items, can still unhook them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;

using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Extensions;

namespace Ellemex.Framework.UXLibrary.Controls
{
  /// <summary>
  /// ContentProperty sends child elements written inside the tag in XAML into Arguments.
  /// </summary>
  [ContentProperty(nameof(Arguments))]
  [DefaultProperty(nameof(Value))]
  public class NamedFormatHelper : InvisibleHelperElement
  {
    public static readonly DependencyProperty ValueProperty;
    public static readonly DependencyProperty NamedFormatProperty;
    public static readonly DependencyProperty FormatProperty;
    public static readonly DependencyProperty DefaultValueProperty;
    public static readonly DependencyProperty AllowForeignTagsProperty;

    /// <summary>
    /// Used to subscribe to Key and Value changes on each argument, since editing those properties
    /// on an item raises no collection event.
    /// </summary>
    private static readonly DependencyPropertyDescriptor NamedFormatParamKeyDescriptor;
    private static readonly DependencyPropertyDescriptor NamedFormatParamValueDescriptor;

    /// <summary>
    /// Arguments currently subscribed to, kept separately because a Reset notification does not
    /// carry the removed items.
    /// </summary>
    private readonly List<NamedFormatArgument> hookedArguments = new List<NamedFormatArgument>();

    static NamedFormatHelper()
    {
      NamedFormatParamKeyDescriptor =
        DependencyPropertyDescriptor.FromProperty(
          NamedFormatArgument.KeyProperty, typeof(NamedFormatArgument));

      NamedFormatParamValueDescriptor =
        DependencyPropertyDescriptor.FromProperty(
          NamedFormatArgument.ValueProperty, typeof(NamedFormatArgument));

      // Value has no change callback; it is only written by UpdateValue.
      ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(string), typeof(NamedFormatHelper));

      NamedFormatProperty =
        DependencyProperty.Register(
          nameof(NamedFormat), typeof(string), typeof(NamedFormatHelper), new UIPropertyMetadata(
            OnFormatChanged));

      FormatProperty =
        DependencyProperty.Register(
          nameof(Format), typeof(string), typeof(NamedFormatHelper), new FrameworkPropertyMetadata(
            OnFormatChanged));

      DefaultValueProperty =
        DependencyProperty.Register(
          nameof(DefaultValue), typeof(string), typeof(NamedFormatHelper), new FrameworkPropertyMetadata(
            OnFormatChanged));

      // Defaults to false and is passed unchanged to TryNamedFormat.
      AllowForeignTagsProperty =
        DependencyProperty.Register(
          nameof(AllowForeignTags), typeof(bool), typeof(NamedFormatHelper), new UIPropertyMetadata(
            false, OnFormatChanged));
    }

    public NamedFormatHelper()
    {
      // The static constructor has already run here; a null descriptor makes construction fail
      // rather than leave arguments unhooked.
      if(NamedFormatParamKeyDescriptor == null || NamedFormatParamValueDescriptor == null)
        throw new FrameworkException("Cannot initialize property descriptors");

      // Subscribing while the collection is still empty ensures arguments added from XAML go
      // through OnCollectionChanged and get hooked.
      Arguments = new ObservableCollection<NamedFormatArgument>();
      Arguments.CollectionChanged += OnCollectionChanged;
    }

    // Resulting value
    public string Value
    {
      get => (string)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }

    // Format arguments
    public ObservableCollection<NamedFormatArgument> Arguments { get; private set; }

    /// <summary>
    /// Exposing the arguments as logical children lets bindings and resource lookups inside them
    /// resolve through this element.
    /// </summary>
    protected override IEnumerator LogicalChildren => Arguments.GetEnumerator();

    // Named format string
    public string NamedFormat
    {
      get => (string)GetValue(NamedFormatProperty);
      set => SetValue(NamedFormatProperty, value);
    }

    // Format string with {n} arguments
    public string Format
    {
      get => (string)GetValue(FormatProperty);
      set => SetValue(FormatProperty, value);
    }

    // Default value
    public string DefaultValue
    {
      get => (string)GetValue(DefaultValueProperty);
      set => SetValue(DefaultValueProperty, value);
    }

    // Flag to allow non-specified (foreign) tags
    public bool AllowForeignTags
    {
      get => (bool)GetValue(AllowForeignTagsProperty);
      set => SetValue(AllowForeignTagsProperty, value);
    }

    private static void OnFormatChanged(DependencyObject self, DependencyPropertyChangedEventArgs e)
    {
      ((NamedFormatHelper)self).UpdateValue();
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Move is skipped because the same items stay in the collection; UpdateValue below still
      // runs, which matters for Format where order is positional.
      if(e.NewItems != null && e.Action != NotifyCollectionChangedAction.Move)
      {
        foreach(var item in e.NewItems)
        {
          if(!(item is NamedFormatArgument))
            continue;

          hookedArguments.Add((NamedFormatArgument)item);
          AddLogicalChild(item);
          AddVisualChild((NamedFormatArgument)item as Visual);

          NamedFormatParamKeyDescriptor.AddValueChanged(
            item, OnArgumentChanged);

          NamedFormatParamValueDescriptor.AddValueChanged(
            item, OnArgumentChanged);
        }
      }

      // For Reset the items come from a copy of hookedArguments, copied because the loop removes
      // entries from that list. A Replace passes through both branches: new items are hooked above
      // and old ones unhooked here.
      IList oldItems = e.Action == NotifyCollectionChangedAction.Reset ? hookedArguments.ToList() : e.OldItems;
      if(oldItems != null && e.Action != NotifyCollectionChangedAction.Move)
      {
        foreach(var item in oldItems)
        {
          if(!(item is NamedFormatArgument))
            continue;

          NamedFormatParamValueDescriptor.RemoveValueChanged(
           item, OnArgumentChanged);

          NamedFormatParamKeyDescriptor.RemoveValueChanged(
            item, OnArgumentChanged);

          RemoveVisualChild(item as NamedFormatArgument);
          RemoveLogicalChild(item);
          hookedArguments.Remove((NamedFormatArgument)item);
        }
      }

      UpdateValue();
    }

    private void OnArgumentChanged(object sender, EventArgs e) => UpdateValue();

    /// <summary>
    /// Rebuilds Value from scratch with precedence NamedFormat, then Format, then DefaultValue.
    /// </summary>
    private void UpdateValue()
    {
      if(NamedFormat != null)
      {
        // Arguments with a null Key are dropped. Two arguments sharing a Key make ToDictionary
        // throw ArgumentException, which is not caught here.
        var formatArgs =
          from arg in Arguments
          where arg.Key != null
          select new KeyValuePair<string, string>(arg.Key, arg.Value);

        // A null result from TryNamedFormat falls back to DefaultValue.
        Value = NamedFormatStringExtension.TryNamedFormat(
          NamedFormat,
          formatArgs.ToDictionary(entry => entry.Key, entry => entry.Value),
          AllowForeignTags) ?? DefaultValue;
      }
      else if(Format != null)
      {
        // Keys are ignored here: each argument's Value is used by position, so Format "{0}-{1}"
        // with Values "a" and "b" gives "a-b".
        var formatArgs = new object[Arguments.Count];

        for(int i = 0; i < Arguments.Count; i++)
          formatArgs[i] = Arguments[i].Value;

        try
        {
          Value = string.Format(
            CultureInfo.CurrentCulture,
            Format,
            formatArgs);
        }
        catch(FormatException)
        {
          // An index beyond the argument count, such as {2} with two arguments, or a malformed
          // brace raises FormatException and yields DefaultValue.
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
