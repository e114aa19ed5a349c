using System;
using System.CodeDom.Compiler;

namespace BackItUp.Modules.Home.NBServices
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FSWatcherServiceClient : System.ServiceModel.DuplexClientBase<IFSWatcherService>, IFSWatcherService
    {
        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance)
        {
        }

        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName)
        {
        }

        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress)
        {
        }

        public bool IsModified(string folderPath, System.DateTime timeStamp)
        {
            return base.Channel.IsModified(folderPath, timeStamp);
        }

        public void RemoveRecords(string folderPath, System.DateTime timeStamp)
        {
            base.Channel.RemoveRecords(folderPath, timeStamp);
        }

        public void StartWatchPaths(string[] pathList)
        {
            base.Channel.StartWatchPaths(pathList);
        }

        public void StopWatchPaths(string[] pathList)
        {
            base.Channel.StopWatchPaths(pathList);
        }

        public void ExcludePaths(string[] pathList)
        {
            base.Channel.ExcludePaths(pathList);
        }
    }
}
