/*
 * Creates update listener hosts by asking the default composition container for the exported
 * IUpdateListenerHost, so the host's imports are supplied.
 */
namespace Elnolin.Features.Update
{
	using Ellemex.Stub.Sdk;
    using Elnolin.Sdk;
    using System.ComponentModel.Composition;

    [Export(typeof(IFactory<IUpdateListenerHost>))]
	internal class UpdateListenerHostFactory : IFactory<IUpdateListenerHost>
	{
		public IUpdateListenerHost Create()
		{
			var host = CompositionHelper.Default.Container.GetExportedValue<IUpdateListenerHost>();

			return host;
		}
	}
}
