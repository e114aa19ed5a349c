// Stand-in for NeTargetSettingsLib.TargetSettingsFactory of the maker's target-settings engine (COM interop): the engine's factory of projects and configurators.
namespace NeTargetSettingsLib
{
    public interface TargetSettingsFactory
    {
        void CreateProject(ELLEMEX_PROJECT project, ELLEMEX_TV_FORMAT tvFormat, IAppCallback callback, out IProjectSettings settings);

        void CreateConfigurator(IAppCallback callback, out IConfigurator configurator);
    }
}
