/*
 * Carries a request for the photo nodes under ParentId, together with the means to answer it. A
 * handler calls Complete, which sends the nodes through the stored callback along with the
 * request's uid.
 */
using System;
using Belnomex.Modules.Flash.ExternalInterface.Model;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleGetPhotoNodesEventArgs : EventArgs
	{
		/// <summary>
		/// Kept private and returned only through Complete, so a handler can't change which request
		/// its answer belongs to.
		/// </summary>
		private readonly string _uid;
		private readonly string _parentId;
		private readonly ModuleGetPhotoNodesEventCallbackHandler _callback;
		private bool _handled;

		internal static ModuleGetPhotoNodesEventArgs Create(string uid, string parentId, ModuleGetPhotoNodesEventCallbackHandler callback)
		{
			return new ModuleGetPhotoNodesEventArgs(uid, parentId, callback);
		}

		public string ParentId { get { return _parentId; } }

		public bool Handled { get { return _handled; } }

		private ModuleGetPhotoNodesEventArgs(string uid, string parentId, ModuleGetPhotoNodesEventCallbackHandler callback)
		{
			_uid = uid;
			_parentId = parentId;
			_callback = callback;
		}

		/// <summary>
		/// Marks the event handled and sends the nodes back with the request's uid.
		/// </summary>
		public void Complete(IPhotoNode[] nodes)
		{
			// Set before the callback runs, so Handled reads true even if the callback throws.
			_handled = true;
			_callback.Invoke(_uid, nodes);
		}
	}
}
