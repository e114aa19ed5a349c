/*
 * Data-free event arguments marking a completed save, created only through the internal Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleSaveCompleteEventArgs : EventArgs
	{
		internal static ModuleSaveCompleteEventArgs Create()
		{
			return new ModuleSaveCompleteEventArgs();
		}

		private ModuleSaveCompleteEventArgs() { }
	}
}
