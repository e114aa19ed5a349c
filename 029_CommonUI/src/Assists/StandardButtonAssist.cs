/*
 * Attaches icon settings to buttons: a leading icon Uri, an icon-only switch, whether an icon-only
 * button has a background, a glyph size and a per-side padding. The glyph size is coerced to 16,
 * 20, 24 or 32, with 0 meaning unset. Whenever the glyph size or the padding changes on a Button
 * whose glyph size is set, the button is made a square of the glyph plus twice the padding. The
 * other properties are only stored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUI.Controls;

namespace CommonUI.Assists
{
    /// <summary>
    /// StandardButton 的附加属性（图标、仅图标模式与尺寸）
    /// </summary>
    public static class StandardButtonAssist
    {
        /// <summary>
        /// Per-side padding presets for icon-only buttons. Side length is <c>IconGlyphSize + IconOnlyPaddingPerSide * 2</c>.
        /// Horizontal icon+text padding comes from the control <c>Padding</c> property.</summary>
        public const double IconOnlyStandardPaddingPerSide = 8d;
        /// <summary>
        /// Worked sizes: a 16 glyph gives 16 + 8 * 2 = 32 with the standard padding and 16 + 4 * 2
        /// = 24 with the compact one; a 32 glyph gives 48 and 40.
        /// </summary>
        public const double IconOnlyCompactPaddingPerSide = 4d;

        /// <summary>Padding on each side of the glyph for icon-only buttons; defaults to <see cref="IconOnlyStandardPaddingPerSide"/>.</summary>
        public static readonly DependencyProperty IconOnlyPaddingPerSideProperty =
        DependencyProperty.RegisterAttached(
            "IconOnlyPaddingPerSide",
            typeof(double),
            typeof(StandardButtonAssist),
            new FrameworkPropertyMetadata(
                IconOnlyStandardPaddingPerSide,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                OnIconOnlyLayoutChanged));

        /// <summary>
        /// IconBeforeSource, IconOnly and HasIconOnlyBackground have no callbacks; IconOnly does
        /// not gate the sizing, which happens whenever IconGlyphSize is set.
        /// </summary>
        public static readonly DependencyProperty IconBeforeSourceProperty =
            DependencyProperty.RegisterAttached(
                "IconBeforeSource",
                typeof(Uri),
                typeof(StandardButtonAssist),
                new PropertyMetadata(null));

        /// <summary>
        /// 为 true 时隐藏 <see cref="Button.Content"/>（可为空），仅显示图标。使用 <see cref="IconBeforeSourceProperty"/>。
        /// </summary>
        public static readonly DependencyProperty IconOnlyProperty =
            DependencyProperty.RegisterAttached(
                "IconOnly",
                typeof(bool),
                typeof(StandardButtonAssist),
                new PropertyMetadata(false));

        /// <summary>
        /// 仅图标按钮是否显示圆形背景。false 时无背景、边框与阴影，常用于页面级轻量操作。
        /// </summary>
        public static readonly DependencyProperty HasIconOnlyBackgroundProperty =
            DependencyProperty.RegisterAttached(
                "HasIconOnlyBackground",
                typeof(bool),
                typeof(StandardButtonAssist),
                new PropertyMetadata(true));

        /// <summary>
        /// 仅图标按钮的图标尺寸，归整为 16、20、24、32；0 表示未设置。设置后按钮 Width / MinWidth / Height / MinHeight 随之调整。
        /// </summary>
        public static readonly DependencyProperty IconGlyphSizeProperty =
            DependencyProperty.RegisterAttached(
                "IconGlyphSize",
                typeof(double),
                typeof(StandardButtonAssist),
                new FrameworkPropertyMetadata(
                    0d,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                    OnIconOnlyLayoutChanged,
                    CoerceIconGlyphSizeValue));

        /// <summary>
        /// Runs on every set: zero and negative values become 0, and anything positive is bucketed,
        /// so 18 becomes 20, 25 becomes 32 and 100 becomes 32.
        /// </summary>
        private static object CoerceIconGlyphSizeValue(DependencyObject d, object baseValue)
        {
            var value = (double)baseValue;
            if (value <= 0)
            {
                return 0d;
            }

            return CoerceIconGlyphSize(value);
        }

        public static Uri GetIconBeforeSource(DependencyObject element)
        {
            return (Uri)element.GetValue(IconBeforeSourceProperty);
        }

        public static void SetIconBeforeSource(DependencyObject element, Uri value)
        {
            element.SetValue(IconBeforeSourceProperty, value);
        }

        public static bool GetIconOnly(DependencyObject element)
        {
            return (bool)element.GetValue(IconOnlyProperty);
        }

        public static void SetIconOnly(DependencyObject element, bool value)
        {
            element.SetValue(IconOnlyProperty, value);
        }

        public static bool GetHasIconOnlyBackground(DependencyObject element)
        {
            return (bool)element.GetValue(HasIconOnlyBackgroundProperty);
        }

        public static void SetHasIconOnlyBackground(DependencyObject element, bool value)
        {
            element.SetValue(HasIconOnlyBackgroundProperty, value);
        }

        /// <summary>
        /// Padding on each side of the icon glyph for icon-only buttons.
        /// </summary>
        public static double GetIconOnlyPaddingPerSide(DependencyObject element)
        {
            return (double)element.GetValue(IconOnlyPaddingPerSideProperty);
        }

        public static void SetIconOnlyPaddingPerSide(DependencyObject element, double value)
        {
            element.SetValue(IconOnlyPaddingPerSideProperty, value);
        }

        /// <summary>
        /// Effective icon box: one of 16, 20, 24, 32; an unset value (<c>0</c>) resolves to <c>16</c>.
        /// </summary>
        public static double GetIconGlyphSize(DependencyObject element)
        {
            var v = (double)element.GetValue(IconGlyphSizeProperty);
            // The stored value is already coerced, so coercing again changes nothing; the 0 case
            // maps to 16, so callers always get one of the four sizes.
            return v <= 0 ? 16d : CoerceIconGlyphSize(v);
        }

        public static void SetIconGlyphSize(DependencyObject element, double value)
        {
            element.SetValue(IconGlyphSizeProperty, value);
        }

        public static double CoerceIconGlyphSize(double value)
        {
            // Upper bounds are inclusive: 16 gives 16, 16.5 gives 20, 20 gives 20 and 24.1 gives
            // 32; NaN fails every comparison and also ends as 32.
            if (value <= 16d)
            {
                return 16d;
            }

            if (value <= 20d)
            {
                return 20d;
            }

            if (value <= 24d)
            {
                return 24d;
            }

            return 32d;
        }

        /// <summary>
        /// Resolved square side: <see cref="GetIconGlyphSize"/> + 2 * <see cref="GetIconOnlyPaddingPerSide"/>.
        /// </summary>
        public static double GetIconOnlyButtonLength(DependencyObject element)
        {
            // Example: glyph 24 with padding 4 gives 24 + 4 * 2 = 32; with the glyph unset, this
            // still returns 16 plus the padding, though ApplyIconOnlyButtonSize does not size the
            // button in that case.
            return GetIconGlyphSize(element) + GetIconOnlyPaddingPerSide(element) * 2;
        }

        private static void OnIconOnlyLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A glyph size reset to 0 stops here, so sizes written earlier stay on the button;
            // padding changes pass through and are filtered in ApplyIconOnlyButtonSize instead.
            if (e.Property == IconGlyphSizeProperty)
            {
                // e.NewValue is the coerced value, so a set of -3 arrives here as 0.
                if (e.NewValue is double nv && nv <= 0)
                {
                    return;
                }
            }

            ApplyIconOnlyButtonSize(d as Button);
        }

        private static void ApplyIconOnlyButtonSize(Button button)
        {
            // Targets that are not Buttons, and buttons without an explicit glyph size, are
            // skipped, so setting only the padding never resizes a button.
            if (button == null || (double)button.GetValue(IconGlyphSizeProperty) <= 0)
            {
                return;
            }

            var layoutEdge = GetIconOnlyButtonLength(button);
            // All four sizes are written as local values and so take precedence over style
            // setters; for glyph 20 with the standard padding, each becomes 20 + 8 * 2 = 36.
            button.MinWidth = layoutEdge;
            button.MinHeight = layoutEdge;
            button.Width = layoutEdge;
            button.Height = layoutEdge;
        }
    }
}
