/*
 * Builds a broken-items window; the overloads take either a cancel-button flag or custom button
 * texts.
 */
using System.Collections.Generic;
using System.Windows;

namespace Elnolin.Sdk.Dialogs
{
	public interface IBrokenItemsDialogFactory
	{
		Window Create(IEnumerable<object> brokenItems, string title, string message, bool showCancelButton);

		Window Create(IEnumerable<object> brokenItems, string title, string message, string okButtonText, string cancelButtonText);
	}
}
