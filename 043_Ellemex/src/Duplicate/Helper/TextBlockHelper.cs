/*
 * Adds WPF attached properties that let a TextBlock report whether its text is trimmed and switch
 * wrapping based on the width of its first word. The static constructor registers class-wide
 * handlers for every TextBlock, so width changes and Text binding updates both run
 * EvaluateWordWrapPossible and then EvaluateIsTextTrimmed. Trimming is detected by measuring the
 * text with FormattedText against the block's actual size. The helper writes IsTextTrimmed for
 * others to read.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Ellemex.Duplicate.Helper
{
    public static class TextBlockHelper
    {
        public static readonly DependencyProperty IsTextTrimmedProperty =
           DependencyProperty.RegisterAttached("IsTextTrimmed", typeof(bool), typeof(TextBlockHelper));

        /// <summary>
        /// Defaults to true and is inherited down the element tree.
        /// </summary>
        public static readonly DependencyProperty AutomaticToolTipEnabledProperty =
            DependencyProperty.RegisterAttached("AutomaticToolTipEnabled", typeof(bool),
            typeof(TextBlockHelper), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// When true, and the UI language is not Chinese or Korean, the block's TextWrapping is
        /// switched between Wrap and NoWrap.
        /// </summary>
        public static readonly DependencyProperty WholeWordWrapProperty =
         DependencyProperty.RegisterAttached("WholeWordWrap",
         typeof(bool), typeof(TextBlockHelper), new UIPropertyMetadata(false));

        static TextBlockHelper()
        {
            // handledEventsToo is true, so these handlers run even when another handler has marked
            // the event handled.
            EventManager.RegisterClassHandler(typeof(TextBlock),
                FrameworkElement.SizeChangedEvent, new SizeChangedEventHandler(OnTextBlockSizeChanged),
                true);
            // TargetUpdated is raised only by bindings with NotifyOnTargetUpdated set, so other
            // Text changes are measured only on the next width change.
            EventManager.RegisterClassHandler(typeof(TextBlock),
                Binding.TargetUpdatedEvent, new EventHandler<DataTransferEventArgs>(OnTargetUpdated),
                true);
        }

        public static bool GetIsTextTrimmed(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            return (bool)obj.GetValue(IsTextTrimmedProperty);
        }
        public static void SetIsTextTrimmed(DependencyObject obj, bool value)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            obj.SetValue(IsTextTrimmedProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetAutomaticToolTipEnabled(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(AutomaticToolTipEnabledProperty);
        }
        public static void SetAutomaticToolTipEnabled(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(AutomaticToolTipEnabledProperty, value);
        }

        static void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Height-only changes are ignored. During a resize the previous IsTextTrimmed value is
            // kept unless arrange is already valid.
            if (e.WidthChanged)
            {
                EvaluateWordWrapPossible(textBlock);
                EvaluateIsTextTrimmed(textBlock, false);
            }
        }
        static void OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // After a Text binding update, trimming is measured at once, even before arrange is
            // valid, using the current ActualWidth and ActualHeight.
            if (e.Property.Name.Equals("Text"))
            {
                EvaluateWordWrapPossible(textBlock);
                EvaluateIsTextTrimmed(textBlock, true);
            }
        }

        static void EvaluateIsTextTrimmed(TextBlock textBlock, bool ignoreArrangeValid)
        {
            // With no TextTrimming mode nothing is cut off, so the flag is cleared without
            // measuring.
            if (textBlock.TextTrimming == TextTrimming.None)
            {
                SetIsTextTrimmed(textBlock, false);
                return;
            }

            SetIsTextTrimmed(textBlock, CalculateIsTextTrimmed(textBlock, ignoreArrangeValid));
        }
        static bool CalculateIsTextTrimmed(TextBlock textBlock, bool ignoreArrangeValid)
        {
            if (!ignoreArrangeValid && !textBlock.IsArrangeValid)
            {
                return GetIsTextTrimmed(textBlock);
            }
            // Only TextWrapping.Wrap uses the height test; NoWrap and WrapWithOverflow fall
            // through to the width test.
            bool wrapTextAllowed = textBlock.TextWrapping == TextWrapping.Wrap;
            Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            if (wrapTextAllowed)
            {
                // The text is laid out at the block's actual width, and it counts as trimmed when
                // the wrapped height exceeds the actual height.
                FormattedText formattedText =
                    new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize,
                    textBlock.Foreground)
                    {
                        MaxTextWidth = textBlock.ActualWidth
                    };
                double height = formattedText.Height;
                // Rounded to match the whole-pixel layout size, as in the width test below.
                if (textBlock.UseLayoutRounding)
                {
                    height = Math.Round(height);
                }

                return height - textBlock.ActualHeight > 0.0001;
            }
            else
            {
                FormattedText formattedText =
                    new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize,
                    textBlock.Foreground);
                double width = formattedText.Width;
                // With layout rounding the block's size is whole pixels, so the measurement is
                // rounded too. For example, a measured width of 120.4 against an ActualWidth of
                // 120 rounds to 120 and is not trimmed. The 0.0001 margin absorbs floating-point
                // noise.
                if (textBlock.UseLayoutRounding)
                {
                    width = Math.Round(width);
                }

                return width - textBlock.ActualWidth > 0.0001;
            }
        }

        /// <summary>
        /// Measures on demand regardless of layout state; a null block reports false.
        /// </summary>
        public static bool CheckTextTrimmed(TextBlock textBlock)
        {
            if (textBlock == null)
            {
                return false;
            }

            return CalculateIsTextTrimmed(textBlock, true);
        }
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetWholeWordWrap(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(WholeWordWrapProperty);
        }
        public static void SetWholeWordWrap(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(WholeWordWrapProperty, value);
        }

        private static bool IsCurrentLanguageValid()
        {
            // Chinese and Korean UI languages skip the first-word check, leaving TextWrapping as
            // set elsewhere.
            string iso = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (iso == "zh" || iso == "ko")
            {
                return false;
            }
            return true;
        }
        private static string GetFirstWord(string text)
        {
            // For Japanese the first character is used as the first word. Otherwise the text is
            // split at the first space, slash, comma, period, colon or tab, so "Photos/Album"
            // gives "Photos". Leading separators are dropped by RemoveEmptyEntries, and empty text
            // gives an empty string.
            if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" &&
                text.Length > 0)
            {
                return string.Empty + text[0];
            }
            var words = text.Split(new char[] { ' ', '/', ',', '.', ':', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length >= 1)
            {
                return words[0];
            }
            return string.Empty;
        }
        private static void EvaluateWordWrapPossible(TextBlock textBlock)
        {
            // Runs only after a valid arrange, when ActualWidth reflects the current layout.
            if (!textBlock.IsArrangeValid)
            {
                return;
            }

            if (!GetWholeWordWrap(textBlock))
            {
                return;
            }

            if (!IsCurrentLanguageValid())
            {
                return;
            }

            Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            FormattedText formattedText =
                    new FormattedText(GetFirstWord(textBlock.Text), CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize,
                    textBlock.Foreground);

            // Wrapping is turned off only when the first word is wider than the block both as laid
            // out and at its minimum width. Otherwise it is turned on, replacing any TextWrapping
            // set in markup.
            if (formattedText.Width > textBlock.ActualWidth &&
                formattedText.MinWidth > textBlock.ActualWidth)
            {
                textBlock.TextWrapping = TextWrapping.NoWrap;
            }
            else
            {
                textBlock.TextWrapping = TextWrapping.Wrap;
            }
        }
    }
}
