/*
 * Data-free event arguments for a photo-selection request, created only through the internal
 * Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleSelectPhotosEventArgs : EventArgs
	{
		internal static ModuleSelectPhotosEventArgs Create()
		{
			return new ModuleSelectPhotosEventArgs();
		}

		private ModuleSelectPhotosEventArgs() { }
	}
}
