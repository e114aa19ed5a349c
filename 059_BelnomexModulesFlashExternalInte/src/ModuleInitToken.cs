/*
 * Pairs a module uid with a callback, so a holder can finish initialization later: Complete passes
 * that uid and the given initial parameters to the callback.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleInitToken
	{
		private readonly string _uid;
		private readonly ModuleInitEventCallbackHandler _callback;

		public string Uid { get { return _uid; } }

		internal ModuleInitToken(string uid, ModuleInitEventCallbackHandler callback)
		{
			_uid = uid;
			_callback = callback;
		}

		public void Complete(InitialParameters initialParameters) { _callback.Invoke(_uid, initialParameters); }
	}
}
