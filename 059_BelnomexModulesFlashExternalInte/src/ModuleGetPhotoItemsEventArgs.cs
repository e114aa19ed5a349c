/*
 * Carries a request for photo items by file name, together with the means to answer it. A handler
 * calls Complete, which sends the photos through the stored callback along with the request's uid.
 */
using System;
using Belnomex.Modules.Flash.ExternalInterface.Model;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleGetPhotoItemsEventArgs : EventArgs
	{
		/// <summary>
		/// Kept private and returned only through Complete, so a handler can't change which request
		/// its answer belongs to.
		/// </summary>
		private readonly string _uid;
		private readonly string[] _fileNames;
		private readonly ModuleGetPhotoItemsEventCallbackHandler _callback;
		private bool _handled;

		internal static ModuleGetPhotoItemsEventArgs Create(string uid, string[] fileNames, ModuleGetPhotoItemsEventCallbackHandler callback)
		{
			return new ModuleGetPhotoItemsEventArgs(uid, fileNames, callback);
		}

		public string[] FileNames { get { return _fileNames; } }

		public bool Handled { get { return _handled; } }

		private ModuleGetPhotoItemsEventArgs(string uid, string[] fileNames, ModuleGetPhotoItemsEventCallbackHandler callback)
		{
			_uid = uid;
			_fileNames = fileNames;
			_callback = callback;
		}

		/// <summary>
		/// Marks the event handled and sends the photos back with the request's uid.
		/// </summary>
		public void Complete(Photo[] photos)
		{
			// Set before the callback runs, so Handled reads true even if the callback throws.
			_handled = true;
			_callback.Invoke(_uid, photos);
		}
	}
}
