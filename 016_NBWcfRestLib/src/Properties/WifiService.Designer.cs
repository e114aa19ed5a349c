namespace NBWcfRestLib.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator"+
        "", "17.14.0.0")]
    internal sealed partial class WifiService : global::System.Configuration.ApplicationSettingsBase {
        
        private static WifiService defaultInstance = ((WifiService)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new WifiService())));
        
        public static WifiService Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TargetPath {
            get {
                return ((string)(this["TargetPath"]));
            }
            set {
                this["TargetPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TempFolderName {
            get {
                return ((string)(this["TempFolderName"]));
            }
            set {
                this["TempFolderName"] = value;
            }
        }
    }
}
