using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Merging copies the resources, setters and triggers of the second style onto a style based on
    /// the first, because BasedOn cannot point at a dynamic resource.
    /// </summary>
    static class StyleMergeBackend
    {
        /// <summary>
        /// Merges two styles.
        /// </summary>
        /// <param name="baseStyle">The base style (may <c>null</c>).</param>
        /// <param name="mergedStyle">The merged style (may <c>null</c>).</param>
        /// <returns>The merged style.
        /// Key differences include <see cref="Style.BasedOn"/> (that does not work with <see cref="DynamicResourceExtension"/>,
        /// in contrast to the <see cref="Style.Resources"/>, <see cref="Style.Setters"/>, and <see cref="Style.Triggers"/>).
        /// </returns>
        public static Style MergeStyles(Style baseStyle, Style mergedStyle)
        {
            // When one side is null the other is returned unchanged and no new Style is built;
            // both null gives null.
            if (mergedStyle == null)
                return baseStyle;
            else if (baseStyle == null)
                return mergedStyle;
            else
            {
                // The copy is BasedOn the base style instead of copying its setters, so the base
                // keeps supplying values that the merge does not override.
                Style target = new Style(baseStyle.TargetType, baseStyle);
                MergeTo(target, mergedStyle);
                return target;
            }
        }

        private static void MergeTo(Style target, Style addition)
        {
            // Recursing into BasedOn first adds the ancestors' setters and triggers before the
            // addition's own, so the more derived entries come later and take precedence.
            if (addition.BasedOn != null)
                MergeTo(target, addition.BasedOn);

            foreach (object key in addition.Resources.Keys)
            {
                // Keys that are already present are overwritten, so the addition's resources win
                // over earlier ones with the same key.
                target.Resources[key] = addition.Resources[key];
            }

            foreach (var setter in addition.Setters)
            {
                target.Setters.Add(setter);
            }

            foreach (var trigger in addition.Triggers)
            {
                target.Triggers.Add(trigger);
            }
        }
    }

    /// <summary>
    /// A class for conveniently merging two styles that are constant over time.
    /// </summary>
    [DefaultProperty("Value")]
    class StyleMerger : InvisibleHelperElement
    {
        /// <summary>
        /// Identifies the Base dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseProperty
            = DependencyProperty.Register("Base",
            typeof(Style),
            typeof(StyleMerger),
            new PropertyMetadata(UpdateValue));

        /// <summary>
        /// Identifies the MergedWith dependency property.
        /// </summary>
        public static readonly DependencyProperty MergedWithProperty
            = DependencyProperty.Register("MergedWith",
            typeof(Style),
            typeof(StyleMerger),
            new PropertyMetadata(UpdateValue));

        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty
            = DependencyProperty.Register("Value",
            typeof(Style),
            typeof(StyleMerger));

        /// <summary>
        /// Gets or sets the base style (may <c>null</c>).
        /// </summary>
        public Style Base
        {
            get { return (Style)GetValue(BaseProperty); }
            set { SetValue(BaseProperty, value); }
        }

        /// <summary>
        /// Gets or set the merged style (may <c>null</c>).
        /// </summary>
        public Style MergedWith
        {
            get { return (Style)GetValue(MergedWithProperty); }
            set { SetValue(MergedWithProperty, value); }
        }

        /// <summary>
        /// Gets or sets the merge result.
        /// </summary>
        public Style Value
        {
            get { return (Style)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Value is recomputed from scratch on every change to Base or MergedWith; it never reacts
        /// to later edits inside either style.
        /// </summary>
        private static void UpdateValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sm = (StyleMerger)d;
            sm.Value = StyleMergeBackend.MergeStyles(sm.Base, sm.MergedWith);
        }
    }

    abstract class StyleResourceManglerBase : Decorator
    {
        /// <summary>
        /// Identifies the <see cref="OverrideResourceKey"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OverrideResourceKeyProperty
            = DependencyProperty.Register("OverrideResourceKey", typeof(object), typeof(StyleResourceManglerBase),
              new PropertyMetadata(OnParametersChanged));

        /// <summary>
        /// Identifies the <see cref="BaseStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseStyleProperty
            = DependencyProperty.Register("BaseStyle", typeof(Style), typeof(StyleResourceManglerBase),
            new PropertyMetadata(OnParametersChanged));

        /// <summary>
        /// Identifies the <see cref="MergedStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MergedStyleProperty
            = DependencyProperty.Register("MergedStyle", typeof(Style), typeof(StyleResourceManglerBase),
            new PropertyMetadata(OnParametersChanged));

        /// <summary>
        /// Gets or Sets overriden resource key.
        /// </summary>
        public object OverrideResourceKey
        {
            get { return GetValue(OverrideResourceKeyProperty); }
            set { SetValue(OverrideResourceKeyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the base style.
        /// </summary>
        public Style BaseStyle
        {
            get { return (Style)GetValue(BaseStyleProperty); }
            set { SetValue(BaseStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the merged style.
        /// </summary>
        public Style MergedStyle
        {
            get { return (Style)GetValue(MergedStyleProperty); }
            set { SetValue(MergedStyleProperty, value); }
        }

        private static void OnParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StyleResourceManglerBase)d).UpdateValue();
        }

        protected void UpdateValue()
        {
            ResourceDictionary targetResource = PreparedDictionary;

            // Nothing is written while no dictionary is available, for example before
            // TargetDictionary is set on a filler.
            if (targetResource == null)
                return;

            // The key falls back from the explicit override to MergedStyle's target type and then
            // BaseStyle's, so a style without x:Key replaces the implicit style for that type.
            object targetKey = OverrideResourceKey ?? MergedStyle?.TargetType ?? BaseStyle?.TargetType;

            if (targetKey == null)
                return;

            // Without an explicit BaseStyle, the style currently in scope under the same key
            // becomes the base, which lets the merge extend an inherited implicit style. Where
            // that is this helper's own last output, the style it was merged from is used again.
            Style scopeStyle = TryFindResource(targetKey) as Style;
            if (scopeStyle != null && ReferenceEquals(scopeStyle, lastMerged))
                scopeStyle = lastScopeStyle;
            lastScopeStyle = scopeStyle;
            Style past = BaseStyle ?? scopeStyle;

            lastMerged = StyleMergeBackend.MergeStyles(past, MergedStyle);
            targetResource[targetKey] = lastMerged;
        }

        abstract protected ResourceDictionary PreparedDictionary { get; }

        private Style lastMerged;
        private Style lastScopeStyle;
    }

    /// <summary>
    /// <see cref="StyleResourceManglerBase"/> containing a content.
    /// </summary>
    [ContentProperty(nameof(Content))]
    class StyleResourceManglerControl : StyleResourceManglerBase
    {
        /// <summary>
        /// Identifies the <see cref="Content"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty
            = DependencyProperty.Register("Content", typeof(FrameworkElement), typeof(StyleResourceManglerControl));

        private readonly ContentControl cc;

        /// <summary>
        /// Gets or sets the frameworkElement.
        /// </summary>
        public FrameworkElement Content
        {
            get { return (FrameworkElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public StyleResourceManglerControl()
        {
            cc = new ContentControl() { Focusable = false };
            cc.SetBinding(ContentControl.ContentProperty, new System.Windows.Data.Binding(nameof(Content)) { Source = this });
        }

        protected override void OnInitialized(EventArgs e)
        {
            // The inner content control becomes the child only at initialization, so the resources
            // written into it apply to everything placed in Content.
            Child = cc;
            base.OnInitialized(e);
        }

        protected override ResourceDictionary PreparedDictionary
        {
            get
            {
                // Clearing here keeps only the latest merged style, because UpdateValue writes a
                // single entry after reading this property.
                ResourceDictionary rd = cc.Resources;
                rd.Clear();
                return rd;
            }
        }
    }

    class StyleResourceManglerFiller : StyleResourceManglerBase
    {
        /// <summary>
        /// Identifies the <see cref="TargetDictionary"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetDictionaryProperty
            = DependencyProperty.Register("TargetDictionary",
                                          typeof(ResourceDictionary), 
                                          typeof(StyleResourceManglerFiller),
                                          new UIPropertyMetadata(delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
                                          {
                                              ((StyleResourceManglerFiller)d).UpdateValue();
                                          }
                                                                 ));
        public StyleResourceManglerFiller()
        {
            // Zero size keeps this helper from taking layout space; it exists only to fill
            // TargetDictionary.
            this.Width = this.Height = 0;
        }

        /// <summary>
        /// Gets or sets the targeted dictionary.
        /// </summary>
        public ResourceDictionary TargetDictionary
        {
            get { return (ResourceDictionary)GetValue(TargetDictionaryProperty); }
            set { SetValue(TargetDictionaryProperty, value); }
        }

        protected override ResourceDictionary PreparedDictionary => TargetDictionary;
    }
}
