/*
 * Data-free event arguments for an upload-photos request, created only through the internal
 * Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleUploadPhotosEventArgs : EventArgs
	{
		internal static ModuleUploadPhotosEventArgs Create()
		{
			return new ModuleUploadPhotosEventArgs();
		}

		private ModuleUploadPhotosEventArgs() { }
	}
}
