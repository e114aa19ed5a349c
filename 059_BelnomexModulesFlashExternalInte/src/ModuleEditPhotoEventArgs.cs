/*
 * Carries the file name and tool id of an edit-photo request, both fixed at creation through the
 * internal Create and read-only afterwards.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleEditPhotoEventArgs : EventArgs
	{
		private readonly string _filename;
		private readonly string _toolId;

		internal static ModuleEditPhotoEventArgs Create(string filename, string toolId)
		{
			return new ModuleEditPhotoEventArgs(filename, toolId);
		}

		public string Filename { get { return _filename; } }
		public string ToolId { get { return _toolId; } }

		private ModuleEditPhotoEventArgs(string filename, string toolId)
		{
			_filename = filename;
			_toolId = toolId;
		}
	}
}
