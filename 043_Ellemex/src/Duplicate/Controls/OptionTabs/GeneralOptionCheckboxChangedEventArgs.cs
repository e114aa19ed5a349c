/*
 * Event arguments that carry one settable boolean, Value.
 */
using System;

namespace Ellemex.Duplicate.Controls.OptionTabs
{
	public class GeneralOptionCheckboxChangedEventArgs : EventArgs
	{
		public bool Value
		{
			get;
			set;
		}
	}
}
