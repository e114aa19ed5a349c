namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:android.ellemex.com:xsd")]
    public class ActivityInfo : object, System.ComponentModel.INotifyPropertyChanged
    {

        private int cONFIG_FONT_SCALEField;

        private bool cONFIG_FONT_SCALEFieldSpecified;

        private int cONFIG_KEYBOARDField;

        private bool cONFIG_KEYBOARDFieldSpecified;

        private int cONFIG_KEYBOARD_HIDDENField;

        private bool cONFIG_KEYBOARD_HIDDENFieldSpecified;

        private int cONFIG_LOCALEField;

        private bool cONFIG_LOCALEFieldSpecified;

        private int cONFIG_MCCField;

        private bool cONFIG_MCCFieldSpecified;

        private int cONFIG_MNCField;

        private bool cONFIG_MNCFieldSpecified;

        private int cONFIG_NAVIGATIONField;

        private bool cONFIG_NAVIGATIONFieldSpecified;

        private int cONFIG_ORIENTATIONField;

        private bool cONFIG_ORIENTATIONFieldSpecified;

        private int cONFIG_SCREEN_LAYOUTField;

        private bool cONFIG_SCREEN_LAYOUTFieldSpecified;

        private int cONFIG_TOUCHSCREENField;

        private bool cONFIG_TOUCHSCREENFieldSpecified;

        private int cONFIG_UI_MODEField;

        private bool cONFIG_UI_MODEFieldSpecified;

        private ParcelableCreator cREATORField;

        private int fLAG_ALLOW_TASK_REPARENTINGField;

        private bool fLAG_ALLOW_TASK_REPARENTINGFieldSpecified;

        private int fLAG_ALWAYS_RETAIN_TASK_STATEField;

        private bool fLAG_ALWAYS_RETAIN_TASK_STATEFieldSpecified;

        private int fLAG_CLEAR_TASK_ON_LAUNCHField;

        private bool fLAG_CLEAR_TASK_ON_LAUNCHFieldSpecified;

        private int fLAG_EXCLUDE_FROM_RECENTSField;

        private bool fLAG_EXCLUDE_FROM_RECENTSFieldSpecified;

        private int fLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSField;

        private bool fLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSFieldSpecified;

        private int fLAG_FINISH_ON_TASK_LAUNCHField;

        private bool fLAG_FINISH_ON_TASK_LAUNCHFieldSpecified;

        private int fLAG_MULTIPROCESSField;

        private bool fLAG_MULTIPROCESSFieldSpecified;

        private int fLAG_NO_HISTORYField;

        private bool fLAG_NO_HISTORYFieldSpecified;

        private int fLAG_STATE_NOT_NEEDEDField;

        private bool fLAG_STATE_NOT_NEEDEDFieldSpecified;

        private int lAUNCH_MULTIPLEField;

        private bool lAUNCH_MULTIPLEFieldSpecified;

        private int lAUNCH_SINGLE_INSTANCEField;

        private bool lAUNCH_SINGLE_INSTANCEFieldSpecified;

        private int lAUNCH_SINGLE_TASKField;

        private bool lAUNCH_SINGLE_TASKFieldSpecified;

        private int lAUNCH_SINGLE_TOPField;

        private bool lAUNCH_SINGLE_TOPFieldSpecified;

        private int sCREEN_ORIENTATION_BEHINDField;

        private bool sCREEN_ORIENTATION_BEHINDFieldSpecified;

        private int sCREEN_ORIENTATION_LANDSCAPEField;

        private bool sCREEN_ORIENTATION_LANDSCAPEFieldSpecified;

        private int sCREEN_ORIENTATION_NOSENSORField;

        private bool sCREEN_ORIENTATION_NOSENSORFieldSpecified;

        private int sCREEN_ORIENTATION_PORTRAITField;

        private bool sCREEN_ORIENTATION_PORTRAITFieldSpecified;

        private int sCREEN_ORIENTATION_SENSORField;

        private bool sCREEN_ORIENTATION_SENSORFieldSpecified;

        private int sCREEN_ORIENTATION_UNSPECIFIEDField;

        private bool sCREEN_ORIENTATION_UNSPECIFIEDFieldSpecified;

        private int sCREEN_ORIENTATION_USERField;

        private bool sCREEN_ORIENTATION_USERFieldSpecified;

        private string taskAffinityField;

        private string targetActivityField;

        private string permissionField;

        private int launchModeField;

        private bool launchModeFieldSpecified;

        private int screenOrientationField;

        private bool screenOrientationFieldSpecified;

        private int softInputModeField;

        private bool softInputModeFieldSpecified;

        private int flagsField;

        private bool flagsFieldSpecified;

        private int configChangesField;

        private bool configChangesFieldSpecified;

        private int themeField;

        private bool themeFieldSpecified;

        private int cONTENTS_FILE_DESCRIPTORField;

        private bool cONTENTS_FILE_DESCRIPTORFieldSpecified;

        private int pARCELABLE_WRITE_RETURN_VALUEField;

        private bool pARCELABLE_WRITE_RETURN_VALUEFieldSpecified;

        private ApplicationInfo applicationInfoField;

        private string processNameField;

        private bool enabledField;

        private bool enabledFieldSpecified;

        private bool exportedField;

        private bool exportedFieldSpecified;

        private int descriptionResField;

        private bool descriptionResFieldSpecified;

        private string packageNameField;

        private string nonLocalizedLabelField;

        private Bundle metaDataField;

        private string nameField;

        private int labelResField;

        private bool labelResFieldSpecified;

        private int iconField;

        private bool iconFieldSpecified;

        /// <remarks/>
        public int CONFIG_FONT_SCALE
        {
            get
            {
                return this.cONFIG_FONT_SCALEField;
            }
            set
            {
                this.cONFIG_FONT_SCALEField = value;
                this.RaisePropertyChanged("CONFIG_FONT_SCALE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_FONT_SCALESpecified
        {
            get
            {
                return this.cONFIG_FONT_SCALEFieldSpecified;
            }
            set
            {
                this.cONFIG_FONT_SCALEFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_FONT_SCALESpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_KEYBOARD
        {
            get
            {
                return this.cONFIG_KEYBOARDField;
            }
            set
            {
                this.cONFIG_KEYBOARDField = value;
                this.RaisePropertyChanged("CONFIG_KEYBOARD");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_KEYBOARDSpecified
        {
            get
            {
                return this.cONFIG_KEYBOARDFieldSpecified;
            }
            set
            {
                this.cONFIG_KEYBOARDFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_KEYBOARDSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_KEYBOARD_HIDDEN
        {
            get
            {
                return this.cONFIG_KEYBOARD_HIDDENField;
            }
            set
            {
                this.cONFIG_KEYBOARD_HIDDENField = value;
                this.RaisePropertyChanged("CONFIG_KEYBOARD_HIDDEN");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_KEYBOARD_HIDDENSpecified
        {
            get
            {
                return this.cONFIG_KEYBOARD_HIDDENFieldSpecified;
            }
            set
            {
                this.cONFIG_KEYBOARD_HIDDENFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_KEYBOARD_HIDDENSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_LOCALE
        {
            get
            {
                return this.cONFIG_LOCALEField;
            }
            set
            {
                this.cONFIG_LOCALEField = value;
                this.RaisePropertyChanged("CONFIG_LOCALE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_LOCALESpecified
        {
            get
            {
                return this.cONFIG_LOCALEFieldSpecified;
            }
            set
            {
                this.cONFIG_LOCALEFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_LOCALESpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_MCC
        {
            get
            {
                return this.cONFIG_MCCField;
            }
            set
            {
                this.cONFIG_MCCField = value;
                this.RaisePropertyChanged("CONFIG_MCC");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_MCCSpecified
        {
            get
            {
                return this.cONFIG_MCCFieldSpecified;
            }
            set
            {
                this.cONFIG_MCCFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_MCCSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_MNC
        {
            get
            {
                return this.cONFIG_MNCField;
            }
            set
            {
                this.cONFIG_MNCField = value;
                this.RaisePropertyChanged("CONFIG_MNC");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_MNCSpecified
        {
            get
            {
                return this.cONFIG_MNCFieldSpecified;
            }
            set
            {
                this.cONFIG_MNCFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_MNCSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_NAVIGATION
        {
            get
            {
                return this.cONFIG_NAVIGATIONField;
            }
            set
            {
                this.cONFIG_NAVIGATIONField = value;
                this.RaisePropertyChanged("CONFIG_NAVIGATION");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_NAVIGATIONSpecified
        {
            get
            {
                return this.cONFIG_NAVIGATIONFieldSpecified;
            }
            set
            {
                this.cONFIG_NAVIGATIONFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_NAVIGATIONSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_ORIENTATION
        {
            get
            {
                return this.cONFIG_ORIENTATIONField;
            }
            set
            {
                this.cONFIG_ORIENTATIONField = value;
                this.RaisePropertyChanged("CONFIG_ORIENTATION");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_ORIENTATIONSpecified
        {
            get
            {
                return this.cONFIG_ORIENTATIONFieldSpecified;
            }
            set
            {
                this.cONFIG_ORIENTATIONFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_ORIENTATIONSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_SCREEN_LAYOUT
        {
            get
            {
                return this.cONFIG_SCREEN_LAYOUTField;
            }
            set
            {
                this.cONFIG_SCREEN_LAYOUTField = value;
                this.RaisePropertyChanged("CONFIG_SCREEN_LAYOUT");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_SCREEN_LAYOUTSpecified
        {
            get
            {
                return this.cONFIG_SCREEN_LAYOUTFieldSpecified;
            }
            set
            {
                this.cONFIG_SCREEN_LAYOUTFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_SCREEN_LAYOUTSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_TOUCHSCREEN
        {
            get
            {
                return this.cONFIG_TOUCHSCREENField;
            }
            set
            {
                this.cONFIG_TOUCHSCREENField = value;
                this.RaisePropertyChanged("CONFIG_TOUCHSCREEN");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_TOUCHSCREENSpecified
        {
            get
            {
                return this.cONFIG_TOUCHSCREENFieldSpecified;
            }
            set
            {
                this.cONFIG_TOUCHSCREENFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_TOUCHSCREENSpecified");
            }
        }

        /// <remarks/>
        public int CONFIG_UI_MODE
        {
            get
            {
                return this.cONFIG_UI_MODEField;
            }
            set
            {
                this.cONFIG_UI_MODEField = value;
                this.RaisePropertyChanged("CONFIG_UI_MODE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONFIG_UI_MODESpecified
        {
            get
            {
                return this.cONFIG_UI_MODEFieldSpecified;
            }
            set
            {
                this.cONFIG_UI_MODEFieldSpecified = value;
                this.RaisePropertyChanged("CONFIG_UI_MODESpecified");
            }
        }

        /// <remarks/>
        public ParcelableCreator CREATOR
        {
            get
            {
                return this.cREATORField;
            }
            set
            {
                this.cREATORField = value;
                this.RaisePropertyChanged("CREATOR");
            }
        }

        /// <remarks/>
        public int FLAG_ALLOW_TASK_REPARENTING
        {
            get
            {
                return this.fLAG_ALLOW_TASK_REPARENTINGField;
            }
            set
            {
                this.fLAG_ALLOW_TASK_REPARENTINGField = value;
                this.RaisePropertyChanged("FLAG_ALLOW_TASK_REPARENTING");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_ALLOW_TASK_REPARENTINGSpecified
        {
            get
            {
                return this.fLAG_ALLOW_TASK_REPARENTINGFieldSpecified;
            }
            set
            {
                this.fLAG_ALLOW_TASK_REPARENTINGFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_ALLOW_TASK_REPARENTINGSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_ALWAYS_RETAIN_TASK_STATE
        {
            get
            {
                return this.fLAG_ALWAYS_RETAIN_TASK_STATEField;
            }
            set
            {
                this.fLAG_ALWAYS_RETAIN_TASK_STATEField = value;
                this.RaisePropertyChanged("FLAG_ALWAYS_RETAIN_TASK_STATE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_ALWAYS_RETAIN_TASK_STATESpecified
        {
            get
            {
                return this.fLAG_ALWAYS_RETAIN_TASK_STATEFieldSpecified;
            }
            set
            {
                this.fLAG_ALWAYS_RETAIN_TASK_STATEFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_ALWAYS_RETAIN_TASK_STATESpecified");
            }
        }

        /// <remarks/>
        public int FLAG_CLEAR_TASK_ON_LAUNCH
        {
            get
            {
                return this.fLAG_CLEAR_TASK_ON_LAUNCHField;
            }
            set
            {
                this.fLAG_CLEAR_TASK_ON_LAUNCHField = value;
                this.RaisePropertyChanged("FLAG_CLEAR_TASK_ON_LAUNCH");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_CLEAR_TASK_ON_LAUNCHSpecified
        {
            get
            {
                return this.fLAG_CLEAR_TASK_ON_LAUNCHFieldSpecified;
            }
            set
            {
                this.fLAG_CLEAR_TASK_ON_LAUNCHFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_CLEAR_TASK_ON_LAUNCHSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_EXCLUDE_FROM_RECENTS
        {
            get
            {
                return this.fLAG_EXCLUDE_FROM_RECENTSField;
            }
            set
            {
                this.fLAG_EXCLUDE_FROM_RECENTSField = value;
                this.RaisePropertyChanged("FLAG_EXCLUDE_FROM_RECENTS");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_EXCLUDE_FROM_RECENTSSpecified
        {
            get
            {
                return this.fLAG_EXCLUDE_FROM_RECENTSFieldSpecified;
            }
            set
            {
                this.fLAG_EXCLUDE_FROM_RECENTSFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_EXCLUDE_FROM_RECENTSSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGS
        {
            get
            {
                return this.fLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSField;
            }
            set
            {
                this.fLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSField = value;
                this.RaisePropertyChanged("FLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGS");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSSpecified
        {
            get
            {
                return this.fLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSFieldSpecified;
            }
            set
            {
                this.fLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_FINISH_ON_CLOSE_SYSTEM_DIALOGSSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_FINISH_ON_TASK_LAUNCH
        {
            get
            {
                return this.fLAG_FINISH_ON_TASK_LAUNCHField;
            }
            set
            {
                this.fLAG_FINISH_ON_TASK_LAUNCHField = value;
                this.RaisePropertyChanged("FLAG_FINISH_ON_TASK_LAUNCH");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_FINISH_ON_TASK_LAUNCHSpecified
        {
            get
            {
                return this.fLAG_FINISH_ON_TASK_LAUNCHFieldSpecified;
            }
            set
            {
                this.fLAG_FINISH_ON_TASK_LAUNCHFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_FINISH_ON_TASK_LAUNCHSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_MULTIPROCESS
        {
            get
            {
                return this.fLAG_MULTIPROCESSField;
            }
            set
            {
                this.fLAG_MULTIPROCESSField = value;
                this.RaisePropertyChanged("FLAG_MULTIPROCESS");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_MULTIPROCESSSpecified
        {
            get
            {
                return this.fLAG_MULTIPROCESSFieldSpecified;
            }
            set
            {
                this.fLAG_MULTIPROCESSFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_MULTIPROCESSSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_NO_HISTORY
        {
            get
            {
                return this.fLAG_NO_HISTORYField;
            }
            set
            {
                this.fLAG_NO_HISTORYField = value;
                this.RaisePropertyChanged("FLAG_NO_HISTORY");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_NO_HISTORYSpecified
        {
            get
            {
                return this.fLAG_NO_HISTORYFieldSpecified;
            }
            set
            {
                this.fLAG_NO_HISTORYFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_NO_HISTORYSpecified");
            }
        }

        /// <remarks/>
        public int FLAG_STATE_NOT_NEEDED
        {
            get
            {
                return this.fLAG_STATE_NOT_NEEDEDField;
            }
            set
            {
                this.fLAG_STATE_NOT_NEEDEDField = value;
                this.RaisePropertyChanged("FLAG_STATE_NOT_NEEDED");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FLAG_STATE_NOT_NEEDEDSpecified
        {
            get
            {
                return this.fLAG_STATE_NOT_NEEDEDFieldSpecified;
            }
            set
            {
                this.fLAG_STATE_NOT_NEEDEDFieldSpecified = value;
                this.RaisePropertyChanged("FLAG_STATE_NOT_NEEDEDSpecified");
            }
        }

        /// <remarks/>
        public int LAUNCH_MULTIPLE
        {
            get
            {
                return this.lAUNCH_MULTIPLEField;
            }
            set
            {
                this.lAUNCH_MULTIPLEField = value;
                this.RaisePropertyChanged("LAUNCH_MULTIPLE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LAUNCH_MULTIPLESpecified
        {
            get
            {
                return this.lAUNCH_MULTIPLEFieldSpecified;
            }
            set
            {
                this.lAUNCH_MULTIPLEFieldSpecified = value;
                this.RaisePropertyChanged("LAUNCH_MULTIPLESpecified");
            }
        }

        /// <remarks/>
        public int LAUNCH_SINGLE_INSTANCE
        {
            get
            {
                return this.lAUNCH_SINGLE_INSTANCEField;
            }
            set
            {
                this.lAUNCH_SINGLE_INSTANCEField = value;
                this.RaisePropertyChanged("LAUNCH_SINGLE_INSTANCE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LAUNCH_SINGLE_INSTANCESpecified
        {
            get
            {
                return this.lAUNCH_SINGLE_INSTANCEFieldSpecified;
            }
            set
            {
                this.lAUNCH_SINGLE_INSTANCEFieldSpecified = value;
                this.RaisePropertyChanged("LAUNCH_SINGLE_INSTANCESpecified");
            }
        }

        /// <remarks/>
        public int LAUNCH_SINGLE_TASK
        {
            get
            {
                return this.lAUNCH_SINGLE_TASKField;
            }
            set
            {
                this.lAUNCH_SINGLE_TASKField = value;
                this.RaisePropertyChanged("LAUNCH_SINGLE_TASK");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LAUNCH_SINGLE_TASKSpecified
        {
            get
            {
                return this.lAUNCH_SINGLE_TASKFieldSpecified;
            }
            set
            {
                this.lAUNCH_SINGLE_TASKFieldSpecified = value;
                this.RaisePropertyChanged("LAUNCH_SINGLE_TASKSpecified");
            }
        }

        /// <remarks/>
        public int LAUNCH_SINGLE_TOP
        {
            get
            {
                return this.lAUNCH_SINGLE_TOPField;
            }
            set
            {
                this.lAUNCH_SINGLE_TOPField = value;
                this.RaisePropertyChanged("LAUNCH_SINGLE_TOP");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LAUNCH_SINGLE_TOPSpecified
        {
            get
            {
                return this.lAUNCH_SINGLE_TOPFieldSpecified;
            }
            set
            {
                this.lAUNCH_SINGLE_TOPFieldSpecified = value;
                this.RaisePropertyChanged("LAUNCH_SINGLE_TOPSpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_BEHIND
        {
            get
            {
                return this.sCREEN_ORIENTATION_BEHINDField;
            }
            set
            {
                this.sCREEN_ORIENTATION_BEHINDField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_BEHIND");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_BEHINDSpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_BEHINDFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_BEHINDFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_BEHINDSpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_LANDSCAPE
        {
            get
            {
                return this.sCREEN_ORIENTATION_LANDSCAPEField;
            }
            set
            {
                this.sCREEN_ORIENTATION_LANDSCAPEField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_LANDSCAPE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_LANDSCAPESpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_LANDSCAPEFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_LANDSCAPEFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_LANDSCAPESpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_NOSENSOR
        {
            get
            {
                return this.sCREEN_ORIENTATION_NOSENSORField;
            }
            set
            {
                this.sCREEN_ORIENTATION_NOSENSORField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_NOSENSOR");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_NOSENSORSpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_NOSENSORFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_NOSENSORFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_NOSENSORSpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_PORTRAIT
        {
            get
            {
                return this.sCREEN_ORIENTATION_PORTRAITField;
            }
            set
            {
                this.sCREEN_ORIENTATION_PORTRAITField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_PORTRAIT");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_PORTRAITSpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_PORTRAITFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_PORTRAITFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_PORTRAITSpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_SENSOR
        {
            get
            {
                return this.sCREEN_ORIENTATION_SENSORField;
            }
            set
            {
                this.sCREEN_ORIENTATION_SENSORField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_SENSOR");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_SENSORSpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_SENSORFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_SENSORFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_SENSORSpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_UNSPECIFIED
        {
            get
            {
                return this.sCREEN_ORIENTATION_UNSPECIFIEDField;
            }
            set
            {
                this.sCREEN_ORIENTATION_UNSPECIFIEDField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_UNSPECIFIED");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_UNSPECIFIEDSpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_UNSPECIFIEDFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_UNSPECIFIEDFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_UNSPECIFIEDSpecified");
            }
        }

        /// <remarks/>
        public int SCREEN_ORIENTATION_USER
        {
            get
            {
                return this.sCREEN_ORIENTATION_USERField;
            }
            set
            {
                this.sCREEN_ORIENTATION_USERField = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_USER");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SCREEN_ORIENTATION_USERSpecified
        {
            get
            {
                return this.sCREEN_ORIENTATION_USERFieldSpecified;
            }
            set
            {
                this.sCREEN_ORIENTATION_USERFieldSpecified = value;
                this.RaisePropertyChanged("SCREEN_ORIENTATION_USERSpecified");
            }
        }

        /// <remarks/>
        public string taskAffinity
        {
            get
            {
                return this.taskAffinityField;
            }
            set
            {
                this.taskAffinityField = value;
                this.RaisePropertyChanged("taskAffinity");
            }
        }

        /// <remarks/>
        public string targetActivity
        {
            get
            {
                return this.targetActivityField;
            }
            set
            {
                this.targetActivityField = value;
                this.RaisePropertyChanged("targetActivity");
            }
        }

        /// <remarks/>
        public string permission
        {
            get
            {
                return this.permissionField;
            }
            set
            {
                this.permissionField = value;
                this.RaisePropertyChanged("permission");
            }
        }

        /// <remarks/>
        public int launchMode
        {
            get
            {
                return this.launchModeField;
            }
            set
            {
                this.launchModeField = value;
                this.RaisePropertyChanged("launchMode");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool launchModeSpecified
        {
            get
            {
                return this.launchModeFieldSpecified;
            }
            set
            {
                this.launchModeFieldSpecified = value;
                this.RaisePropertyChanged("launchModeSpecified");
            }
        }

        /// <remarks/>
        public int screenOrientation
        {
            get
            {
                return this.screenOrientationField;
            }
            set
            {
                this.screenOrientationField = value;
                this.RaisePropertyChanged("screenOrientation");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool screenOrientationSpecified
        {
            get
            {
                return this.screenOrientationFieldSpecified;
            }
            set
            {
                this.screenOrientationFieldSpecified = value;
                this.RaisePropertyChanged("screenOrientationSpecified");
            }
        }

        /// <remarks/>
        public int softInputMode
        {
            get
            {
                return this.softInputModeField;
            }
            set
            {
                this.softInputModeField = value;
                this.RaisePropertyChanged("softInputMode");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool softInputModeSpecified
        {
            get
            {
                return this.softInputModeFieldSpecified;
            }
            set
            {
                this.softInputModeFieldSpecified = value;
                this.RaisePropertyChanged("softInputModeSpecified");
            }
        }

        /// <remarks/>
        public int flags
        {
            get
            {
                return this.flagsField;
            }
            set
            {
                this.flagsField = value;
                this.RaisePropertyChanged("flags");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool flagsSpecified
        {
            get
            {
                return this.flagsFieldSpecified;
            }
            set
            {
                this.flagsFieldSpecified = value;
                this.RaisePropertyChanged("flagsSpecified");
            }
        }

        /// <remarks/>
        public int configChanges
        {
            get
            {
                return this.configChangesField;
            }
            set
            {
                this.configChangesField = value;
                this.RaisePropertyChanged("configChanges");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool configChangesSpecified
        {
            get
            {
                return this.configChangesFieldSpecified;
            }
            set
            {
                this.configChangesFieldSpecified = value;
                this.RaisePropertyChanged("configChangesSpecified");
            }
        }

        /// <remarks/>
        public int theme
        {
            get
            {
                return this.themeField;
            }
            set
            {
                this.themeField = value;
                this.RaisePropertyChanged("theme");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool themeSpecified
        {
            get
            {
                return this.themeFieldSpecified;
            }
            set
            {
                this.themeFieldSpecified = value;
                this.RaisePropertyChanged("themeSpecified");
            }
        }

        /// <remarks/>
        public int CONTENTS_FILE_DESCRIPTOR
        {
            get
            {
                return this.cONTENTS_FILE_DESCRIPTORField;
            }
            set
            {
                this.cONTENTS_FILE_DESCRIPTORField = value;
                this.RaisePropertyChanged("CONTENTS_FILE_DESCRIPTOR");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CONTENTS_FILE_DESCRIPTORSpecified
        {
            get
            {
                return this.cONTENTS_FILE_DESCRIPTORFieldSpecified;
            }
            set
            {
                this.cONTENTS_FILE_DESCRIPTORFieldSpecified = value;
                this.RaisePropertyChanged("CONTENTS_FILE_DESCRIPTORSpecified");
            }
        }

        /// <remarks/>
        public int PARCELABLE_WRITE_RETURN_VALUE
        {
            get
            {
                return this.pARCELABLE_WRITE_RETURN_VALUEField;
            }
            set
            {
                this.pARCELABLE_WRITE_RETURN_VALUEField = value;
                this.RaisePropertyChanged("PARCELABLE_WRITE_RETURN_VALUE");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PARCELABLE_WRITE_RETURN_VALUESpecified
        {
            get
            {
                return this.pARCELABLE_WRITE_RETURN_VALUEFieldSpecified;
            }
            set
            {
                this.pARCELABLE_WRITE_RETURN_VALUEFieldSpecified = value;
                this.RaisePropertyChanged("PARCELABLE_WRITE_RETURN_VALUESpecified");
            }
        }

        /// <remarks/>
        public ApplicationInfo applicationInfo
        {
            get
            {
                return this.applicationInfoField;
            }
            set
            {
                this.applicationInfoField = value;
                this.RaisePropertyChanged("applicationInfo");
            }
        }

        /// <remarks/>
        public string processName
        {
            get
            {
                return this.processNameField;
            }
            set
            {
                this.processNameField = value;
                this.RaisePropertyChanged("processName");
            }
        }

        /// <remarks/>
        public bool enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified
        {
            get
            {
                return this.enabledFieldSpecified;
            }
            set
            {
                this.enabledFieldSpecified = value;
                this.RaisePropertyChanged("enabledSpecified");
            }
        }

        /// <remarks/>
        public bool exported
        {
            get
            {
                return this.exportedField;
            }
            set
            {
                this.exportedField = value;
                this.RaisePropertyChanged("exported");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool exportedSpecified
        {
            get
            {
                return this.exportedFieldSpecified;
            }
            set
            {
                this.exportedFieldSpecified = value;
                this.RaisePropertyChanged("exportedSpecified");
            }
        }

        /// <remarks/>
        public int descriptionRes
        {
            get
            {
                return this.descriptionResField;
            }
            set
            {
                this.descriptionResField = value;
                this.RaisePropertyChanged("descriptionRes");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool descriptionResSpecified
        {
            get
            {
                return this.descriptionResFieldSpecified;
            }
            set
            {
                this.descriptionResFieldSpecified = value;
                this.RaisePropertyChanged("descriptionResSpecified");
            }
        }

        /// <remarks/>
        public string packageName
        {
            get
            {
                return this.packageNameField;
            }
            set
            {
                this.packageNameField = value;
                this.RaisePropertyChanged("packageName");
            }
        }

        /// <remarks/>
        public string nonLocalizedLabel
        {
            get
            {
                return this.nonLocalizedLabelField;
            }
            set
            {
                this.nonLocalizedLabelField = value;
                this.RaisePropertyChanged("nonLocalizedLabel");
            }
        }

        /// <remarks/>
        public Bundle metaData
        {
            get
            {
                return this.metaDataField;
            }
            set
            {
                this.metaDataField = value;
                this.RaisePropertyChanged("metaData");
            }
        }

        /// <remarks/>
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }

        /// <remarks/>
        public int labelRes
        {
            get
            {
                return this.labelResField;
            }
            set
            {
                this.labelResField = value;
                this.RaisePropertyChanged("labelRes");
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool labelResSpecified
        {
            get
            {
                return this.labelResFieldSpecified;
            }
            set
            {
                this.labelResFieldSpecified = value;
                this.RaisePropertyChanged("labelResSpecified");
            }
        }

        /// <remarks/>
        public int icon
        {
            get
            {
                return this.iconField;
            }
            set
            {
                this.iconField = value;
                this.RaisePropertyChanged("icon");
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iconSpecified
        {
            get
            {
                return this.iconFieldSpecified;
            }
            set
            {
                this.iconFieldSpecified = value;
                this.RaisePropertyChanged("iconSpecified");
            }
        }

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
