namespace BackItUp.Modules.Home.NBWifiService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceOperationType", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    public enum WifiDeviceOperationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationBackup = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationRestore = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationRemoveBackup = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceState", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    public enum WifiDeviceState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsBackingUp = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsRestoring = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsMonitoring = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsConnnected = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsDisconnected = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsRemoving = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NBWifiService.IWifiControlService", CallbackContract=typeof(IWifiControlServiceCallback))]
    public interface IWifiControlService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetConnnectionString", ReplyAction="http://tempuri.org/IWifiControlService/GetConnnectionStringResponse")]
        string GetConnnectionString();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetTargetPath", ReplyAction="http://tempuri.org/IWifiControlService/SetTargetPathResponse")]
        void SetTargetPath(string targetPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetTargetPath", ReplyAction="http://tempuri.org/IWifiControlService/GetTargetPathResponse")]
        string GetTargetPath();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/StartMovingBackups", ReplyAction="http://tempuri.org/IWifiControlService/StartMovingBackupsResponse")]
        void StartMovingBackups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/StopMovingBackups", ReplyAction="http://tempuri.org/IWifiControlService/StopMovingBackupsResponse")]
        void StopMovingBackups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetConnectedDevices", ReplyAction="http://tempuri.org/IWifiControlService/GetConnectedDevicesResponse")]
        BackItUp.Modules.Home.NBWifiService.WifiDeviceInformation[] GetConnectedDevices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetDeviceState", ReplyAction="http://tempuri.org/IWifiControlService/GetDeviceStateResponse")]
        BackItUp.Modules.Home.NBWifiService.WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/AddServicePortToWinFireWall", ReplyAction="http://tempuri.org/IWifiControlService/AddServicePortToWinFireWallResponse")]
        void AddServicePortToWinFireWall();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/IsBlockedByFireWall", ReplyAction="http://tempuri.org/IWifiControlService/IsBlockedByFireWallResponse")]
        bool IsBlockedByFireWall();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IWifiControlServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceConnected")]
        void WifiDeviceConnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceDisconnected")]
        void WifiDeviceDisconnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationStarted")]
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, BackItUp.Modules.Home.NBWifiService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationEnded")]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, BackItUp.Modules.Home.NBWifiService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiConnectionInfoStringModified")]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);
    }
}

namespace BackItUp.Modules.Home.NBServices {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NBServices.IFSWatcherService", CallbackContract=typeof(IFSWatcherServiceCallback))]
    public interface IFSWatcherService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/IsModified", ReplyAction="http://tempuri.org/IFSWatcherService/IsModifiedResponse")]
        bool IsModified(string folderPath, System.DateTime timeStamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/RemoveRecords", ReplyAction="http://tempuri.org/IFSWatcherService/RemoveRecordsResponse")]
        void RemoveRecords(string folderPath, System.DateTime timeStamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/StartWatchPaths", ReplyAction="http://tempuri.org/IFSWatcherService/StartWatchPathsResponse")]
        void StartWatchPaths(string[] pathList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/StopWatchPaths", ReplyAction="http://tempuri.org/IFSWatcherService/StopWatchPathsResponse")]
        void StopWatchPaths(string[] pathList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/ExcludePaths", ReplyAction="http://tempuri.org/IFSWatcherService/ExcludePathsResponse")]
        void ExcludePaths(string[] pathList);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IFSWatcherServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileAdded")]
        void FileAdded(string filePath);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileRenamed")]
        void FileRenamed(string srcFileName, string targetFileName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileRemoved")]
        void FileRemoved(string filePath);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileModified")]
        void FileModified(string filePath, int nChangeType);
    }
}
