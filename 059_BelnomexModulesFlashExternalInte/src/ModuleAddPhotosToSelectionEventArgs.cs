/*
 * Event arguments with no data; only code in this assembly can make them, through Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleAddPhotosToSelectionEventArgs : EventArgs
	{
		internal static ModuleAddPhotosToSelectionEventArgs Create()
		{
			return new ModuleAddPhotosToSelectionEventArgs();
		}

		private ModuleAddPhotosToSelectionEventArgs() { }
	}
}
