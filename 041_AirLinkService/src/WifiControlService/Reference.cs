namespace AirLinkService.WifiControlService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceInformation", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    [System.SerializableAttribute()]
    public partial class WifiDeviceInformation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_modelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WifiDeviceState device_stateField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string device_model {
            get {
                return this.device_modelField;
            }
            set {
                if ((object.ReferenceEquals(this.device_modelField, value) != true)) {
                    this.device_modelField = value;
                    this.RaisePropertyChanged("device_model");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string device_name {
            get {
                return this.device_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.device_nameField, value) != true)) {
                    this.device_nameField = value;
                    this.RaisePropertyChanged("device_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::AirLinkService.WifiControlService.WifiDeviceState device_state {
            get {
                return this.device_stateField;
            }
            set {
                if ((this.device_stateField.Equals(value) != true)) {
                    this.device_stateField = value;
                    this.RaisePropertyChanged("device_state");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    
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
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WifiControlService.IWifiControlService", CallbackContract=typeof(global::AirLinkService.WifiControlService.IWifiControlServiceCallback))]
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
        global::AirLinkService.WifiControlService.WifiDeviceInformation[] GetConnectedDevices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetDeviceState", ReplyAction="http://tempuri.org/IWifiControlService/GetDeviceStateResponse")]
        global::AirLinkService.WifiControlService.WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);
        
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
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, global::AirLinkService.WifiControlService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationEnded")]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, global::AirLinkService.WifiControlService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiConnectionInfoStringModified")]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class WifiControlServiceClient : System.ServiceModel.DuplexClientBase<global::AirLinkService.WifiControlService.IWifiControlService>, global::AirLinkService.WifiControlService.IWifiControlService {
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public string GetConnnectionString() {
            return base.Channel.GetConnnectionString();
        }

        public void SetTargetPath(string targetPath) {
            base.Channel.SetTargetPath(targetPath);
        }

        public string GetTargetPath() {
            return base.Channel.GetTargetPath();
        }

        public void StartMovingBackups() {
            base.Channel.StartMovingBackups();
        }

        public void StopMovingBackups() {
            base.Channel.StopMovingBackups();
        }

        public global::AirLinkService.WifiControlService.WifiDeviceInformation[] GetConnectedDevices() {
            return base.Channel.GetConnectedDevices();
        }

        public global::AirLinkService.WifiControlService.WifiDeviceState GetDeviceState(string deviceId, string deviceModelName) {
            return base.Channel.GetDeviceState(deviceId, deviceModelName);
        }

        public void AddServicePortToWinFireWall() {
            base.Channel.AddServicePortToWinFireWall();
        }

        public bool IsBlockedByFireWall() {
            return base.Channel.IsBlockedByFireWall();
        }
    }
}
