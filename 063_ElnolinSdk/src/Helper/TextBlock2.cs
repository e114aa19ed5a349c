/*
 * A TextBlock that shows its full text as a tooltip only when TextBlockHelper reports the
 * displayed text as trimmed. It rechecks whenever the text or the element's size changes.
 */
using Ellemex.Library.Helper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elnolin.Sdk.Helper
{
	public class TextBlock2 : System.Windows.Controls.TextBlock
	{
		public TextBlock2()
		{
			// Binding TextBlockText to this element's own Text makes each Text change fire the
			// TextBlockText change callback, which reruns the tooltip check.
			BindingOperations.SetBinding(this, TextBlockTextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay });
			this.SizeChanged += new SizeChangedEventHandler(TextBlock2_SizeChanged);
			this.Unloaded += new RoutedEventHandler(TextBlock2_Unloaded);
		}

		private void TextBlock2_Unloaded(object sender, RoutedEventArgs e)
		{
			// Both handlers are attached only in the constructor, so after an unload, resizing no
			// longer refreshes the tooltip.
			this.SizeChanged -= new SizeChangedEventHandler(TextBlock2_SizeChanged);
			this.Unloaded -= new RoutedEventHandler(TextBlock2_Unloaded);
		}

		private void TextBlock2_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			OnTextChanged();
		}
		
		public static readonly DependencyProperty TextBlockTextProperty = DependencyProperty.RegisterAttached("TextBlockText", typeof(string), typeof(TextBlock2), new PropertyMetadata(string.Empty,
																								(sender, e) =>
																								{
																									// The cast throws if the property is set on any
																									// element other than a TextBlock2.
																									TextBlock2 tb = (TextBlock2)sender;
																									tb.OnTextChanged();
																								}));

		public string TextBlockText
		{
			get { return (string)GetValue(TextBlockTextProperty); }
			set { SetValue(TextBlockTextProperty, value); }
		}
		private void OnTextChanged()
		{
			if (string.IsNullOrEmpty(this.Text))
			{
				this.ToolTip = null;
				return;
			}

			var text = TextBlockHelper.CheckTextTrimmed(this);
			this.ToolTip = text ? this.Text : null;

		}
	}
}
