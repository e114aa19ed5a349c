/*
 * Contract for internal components that the plugin's entry point finds and starts.
 */
namespace Elnolin.Plugins.Photobook.Plugin
{
	public interface IEntryPoint
	{
		void Start();
	}
}
