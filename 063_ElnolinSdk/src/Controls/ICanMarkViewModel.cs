/*
 * Exposes one command through which a view can trigger marking.
 */
using System.Windows.Input;

namespace Elnolin.Sdk.Controls
{
	public interface ICanMarkViewModel
	{
		ICommand MarkCommand { get; }
	}
}
