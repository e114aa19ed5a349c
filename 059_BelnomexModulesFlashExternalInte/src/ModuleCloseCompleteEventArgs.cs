/*
 * Data-free event arguments for a completed close, built only through the internal Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleCloseCompleteEventArgs : EventArgs
	{
		internal static ModuleCloseCompleteEventArgs Create()
		{
			return new ModuleCloseCompleteEventArgs();
		}

		private ModuleCloseCompleteEventArgs() { }
	}
}
