/*
 * Carries the add-to-cart result string; instances come only from the internal Create, since the
 * constructor is private.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleAddToCartCompleteEventArgs : EventArgs
	{
		private readonly string _result;

		internal static ModuleAddToCartCompleteEventArgs Create(string result)
		{
			return new ModuleAddToCartCompleteEventArgs(result);
		}

		public string Result { get { return _result; } }

		private ModuleAddToCartCompleteEventArgs(string result)
		{
			_result = result;
		}
	}
}
