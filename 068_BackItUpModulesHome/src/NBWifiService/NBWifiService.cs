using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace BackItUp.Modules.Home.NBWifiService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "WifiDeviceInformation", Namespace = "http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    [System.SerializableAttribute()]
    public class WifiDeviceInformation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_modelField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_nameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WifiDeviceState device_stateField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string device_model
        {
            get
            {
                return this.device_modelField;
            }
            set
            {
                if ((object.ReferenceEquals(this.device_modelField, value) != true))
                {
                    this.device_modelField = value;
                    this.RaisePropertyChanged("device_model");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string device_name
        {
            get
            {
                return this.device_nameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.device_nameField, value) != true))
                {
                    this.device_nameField = value;
                    this.RaisePropertyChanged("device_name");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public WifiDeviceState device_state
        {
            get
            {
                return this.device_stateField;
            }
            set
            {
                if ((this.device_stateField.Equals(value) != true))
                {
                    this.device_stateField = value;
                    this.RaisePropertyChanged("device_state");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WifiControlServiceClient : System.ServiceModel.DuplexClientBase<IWifiControlService>, IWifiControlService
    {
        public WifiControlServiceClient(InstanceContext callbackInstance)
            :
                base(callbackInstance)
        {
        }

        public WifiControlServiceClient(InstanceContext callbackInstance, string endpointConfigurationName)
            :
                base(callbackInstance, endpointConfigurationName)
        {
        }

        public WifiControlServiceClient(InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress)
            :
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        public WifiControlServiceClient(InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
            :
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        public WifiControlServiceClient(InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            :
                base(callbackInstance, binding, remoteAddress)
        {
        }

        public string GetConnnectionString()
        {
            return base.Channel.GetConnnectionString();
        }

        public void SetTargetPath(string targetPath)
        {
            base.Channel.SetTargetPath(targetPath);
        }

        public string GetTargetPath()
        {
            return base.Channel.GetTargetPath();
        }

        public void StartMovingBackups()
        {
            base.Channel.StartMovingBackups();
        }
        
        public void StopMovingBackups()
        {
            base.Channel.StopMovingBackups();
        }
        
        public WifiDeviceInformation[] GetConnectedDevices()
        {
            return base.Channel.GetConnectedDevices();
        }

        public WifiDeviceState GetDeviceState(string deviceId, string deviceModelName)
        {
            return base.Channel.GetDeviceState(deviceId, deviceModelName);
        }

        public void AddServicePortToWinFireWall()
        {
            base.Channel.AddServicePortToWinFireWall();
        }

        public bool IsBlockedByFireWall()
        {
            return base.Channel.IsBlockedByFireWall();
        }
    }
}
