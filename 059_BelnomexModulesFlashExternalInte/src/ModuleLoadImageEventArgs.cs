using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleLoadImageEventArgs : EventArgs
	{
		private readonly string _url;
		private readonly ModuleLoadImageCallbackHandler _complete;
		private readonly ModuleLoadImageErrorHandler _error;

		internal static ModuleLoadImageEventArgs Create(string url, ModuleLoadImageCallbackHandler complete, ModuleLoadImageErrorHandler error)
		{
			return new ModuleLoadImageEventArgs(url, complete, error);
		}

		public string Url { get { return _url; } }

		private ModuleLoadImageEventArgs(string url, ModuleLoadImageCallbackHandler complete, ModuleLoadImageErrorHandler error)
		{
			_url = url;
			_complete = complete;
			_error = error;
		}

		/// <summary>
		/// Tells the module the image is loaded, at newUrl in the local system.
		/// </summary>
		public void Complete(string newUrl) { _complete.Invoke(_url, newUrl); }

		/// <summary>
		/// Tells the module the image could not be loaded.
		/// </summary>
		public void Error(string errorMessage) { _error.Invoke(_url, errorMessage); }
	}
}
