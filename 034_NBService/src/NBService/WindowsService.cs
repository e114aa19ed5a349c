using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceProcess;
using NBWcfRestLib.WifiControl;
using Utilities.Generation;

namespace NBService
{
    /// <summary>
    /// The Windows service: hosts the file service for phones on the port from the
    /// "FileServicePort" setting, the Wi-Fi control service on the endpoint from App.config, and
    /// starts BackItUp once a user logs on.
    /// </summary>
    public class WindowsService : ServiceBase
    {
        private AutoStartBackItUp autoStartBackItUp;

        private ServiceHost wifiControlHost;

        public WindowsService()
        {
            ServiceName = GenerationManager.Instance.GenerationStrategy.NBServiceName;
        }

        protected override void OnStart(string[] args)
        {
            ServiceLogImpl.DefaultLogger.Debug("OnStart");
            int port = int.Parse(ConfigurationManager.AppSettings["FileServicePort"]);
            FileServiceAdapter.Instance.Start(port);

            try
            {
                wifiControlHost = new ServiceHost(typeof(WifiControlService));
                wifiControlHost.Open();
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("WifiControlService", ex);
                wifiControlHost = null;
            }

            autoStartBackItUp = new AutoStartBackItUp();
            autoStartBackItUp.Start();
        }

        protected override void OnStop()
        {
            ServiceLogImpl.DefaultLogger.Debug("OnStop");
            if (autoStartBackItUp != null)
            {
                autoStartBackItUp.Cancel();
            }
            if (wifiControlHost != null)
            {
                wifiControlHost.Abort();
                wifiControlHost = null;
            }
            FileServiceAdapter.Instance.Stop();
        }
    }
}
