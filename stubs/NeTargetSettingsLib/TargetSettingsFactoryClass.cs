// Stand-in for NeTargetSettingsLib.TargetSettingsFactoryClass of the maker's target-settings engine (COM interop): the engine's factory.
using System;

namespace NeTargetSettingsLib
{
    public class TargetSettingsFactoryClass : TargetSettingsFactory
    {
        public void CreateProject(ELLEMEX_PROJECT project, ELLEMEX_TV_FORMAT tvFormat, IAppCallback callback, out IProjectSettings settings)
        {
            settings = new ProjectSettingsClass(project, tvFormat);
            if (callback != null)
            {
                callback.ReceiveMessage(APP_MESSAGE_TYPE.APP_MSGTYPE_INFO, string.Format("project {0} ({1}) created", project, tvFormat));
            }
        }

        public void CreateConfigurator(IAppCallback callback, out IConfigurator configurator)
        {
            configurator = new ConfiguratorClass(callback);
        }
    }
}
