/*
 * Data-free event arguments for a save request, built only through Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleSaveEventArgs : EventArgs
	{
		internal static ModuleSaveEventArgs Create()
		{
			return new ModuleSaveEventArgs();
		}

		private ModuleSaveEventArgs() { }
	}
}
