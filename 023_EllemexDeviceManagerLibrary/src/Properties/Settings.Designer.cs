using System;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.DeviceManagerLibrary.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("virtual://appledevice/")]
        public string ITunesUri {
            get {
                return ((string)(this["ITunesUri"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ellemex MediaHome/Music/")]
        public string DefaultMusicFolder {
            get {
                return ((string)(this["DefaultMusicFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ellemex MediaHome/Videos/")]
        public string DefaultVideoFolder {
            get {
                return ((string)(this["DefaultVideoFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ellemex MediaHome/Photos/")]
        public string DefaultPhotoFolder {
            get {
                return ((string)(this["DefaultPhotoFolder"]));
            }
        }

        public override void Save()
        {
            UserConfigThreadWithDispatcher.Instance.Invoke(() =>
            {
                try
                {
                    base.Save();
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            });
        }
    }
}
