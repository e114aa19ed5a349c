using System.Collections.Generic;

namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Context of a taskbarbutton
	/// </summary>
	public interface ITaskbarItemDescription
	{
		/// <summary>
		/// Gets the priority, on the button.
		/// </summary>
		int Priority { get; }

		/// <summary>
		/// Gets the precedence of the button.
		/// </summary>
		double Precedence { get; }

		/// <summary>
		/// Gets tooltips/balloontips for this button.
		/// </summary>
		IEnumerable<IFactory<System.Windows.FrameworkElement>> BalloonTipFactories { get; }

		/// <summary>
		/// Gets the UI of this button.
		/// </summary>
		IFactory<System.Windows.FrameworkElement> Factory { get; }
	}
}
