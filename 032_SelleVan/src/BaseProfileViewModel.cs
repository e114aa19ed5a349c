/*
 * Holds the state of a profile settings panel for one output format and links it to native code in
 * both directions. Native code pushes data in through HandleMessage, and each message carries one
 * of three payloads. It can be a CRLF-separated UTF-16 list with a selected index, a marshalled
 * integer range, or a control id with a flag. The handler refills the bound collections and
 * backing fields and raises PropertyChanged by name. User edits go out the other way: most public
 * setters forward the new value to AMCMethods.CommandHandler under AMC_PROFILE_Command with a
 * profile sub-command. HandleMessage mostly writes backing fields directly so native values are
 * not echoed back, but a few cases go through the setters and do send.
 */
using SelleVan.Common;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;

namespace SelleVan
{
    /// <summary>
    /// Every property below raises OnPropertyChanged with its own name as a string literal, and
    /// CheckControl repeats several of those literals. Renaming a property therefore means editing
    /// each literal as well, or the view stops updating without any compile error.
    /// </summary>
    public class BaseProfileViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// These are the message ids HandleMessage switches on. The meaning of wParam and lParam
        /// depends on the id. Ids up to WM_PROFILE_INIT_BITRATE carry a pointer to a string list in
        /// wParam and an index in lParam, except INIT_BITRATE, which carries a pointer to an
        /// IntRangeMessage. Each value is a case label, so two ids with the same value would not
        /// compile.
        /// </summary>
        private const int WM_PROFILE_INIT_PROFILE = 3284;
        private const int WM_PROFILE_INIT_FRAMERATE = 3285;
        private const int WM_PROFILE_INIT_ASPECT_RATIO = 3286;
        private const int WM_PROFILE_INIT_SAMPLE_FORMAT = 3287;
        private const int WM_PROFILE_INIT_SIZE = 3288;
        private const int WM_PROFILE_INIT_ENCODING_METHOD = 3289;
        private const int WM_PROFILE_INIT_MEDIATYPE = 3290;
        private const int WM_PROFILE_INIT_AUDIOFORMAT = 3291;
        private const int WM_PROFILE_INIT_BITRATE = 3292;
        //extra
        private const int WM_PROFILE_TARGET_SIZE_VALUE = 3293;
        /// <summary>
        /// ENABLE, SHOW and CHECK carry a ProfileControl value in wParam and a flag in lParam,
        /// where any non-zero value means true. TARGET_SIZE_VALUE, just above, carries two plain
        /// numbers instead of pointers.
        /// </summary>
        private const int WM_PROFILE_ENABLE_CONTROL = 3294;
        private const int WM_PROFILE_SHOW_CONTROL = 3295;
        private const int WM_PROFILE_CHECK_CONTROL = 3296;
        /// <summary>
        /// ENCODER_QUALITY carries a plain number in wParam and ignores lParam.
        /// </summary>
        private const int WM_PROFILE_INIT_ENCODER_QUALITY = 3297;
        private const int WM_PROFILE_INIT_SMART_ENCODING = 3298;
        private const int WM_PROFILE_INIT_AUDIO_ENCODER = 3299;
        private const int WM_PROFILE_INIT_BITS_PER_SAMPLE = 3300;
        private const int WM_PROFILE_INIT_FREQUENCY = 3301;
        private const int WM_PROFILE_INIT_CHANNELS = 3302;
        private const int WM_PROFILE_INIT_VIDEO_MODE = 3303;
        private const int WM_PROFILE_USER_CHANGED = 3304;
        //AC3
        private const int WM_PROFILE_INIT_ND_AUDIOFORMAT = 3305;
        private const int WM_PROFILE_INIT_QUALITY_SETTING = 3306;
        /// <summary>
        /// WIDTH and HEIGHT work like INIT_BITRATE. lParam points to an IntRangeMessage with Min,
        /// Max and Current, and wParam is not read.
        /// </summary>
        private const int WM_PROFILE_INIT_WIDTH = 3307;
        private const int WM_PROFILE_INIT_HEIGHT = 3308;
        /// <summary>
        /// TOOLTIP_CONTROL carries a ProfileControl in wParam and a pointer to a UTF-16 tooltip
        /// string in lParam.
        /// </summary>
        private const int WM_PROFILE_TOOLTIP_CONTROL = 3309;
        //IPAD
        private const int WM_PROFILE_INIT_WMAPROFILE = 3310;
        private const int WM_PROFILE_INIT_VIDEOFORMAT = 3311;
        private const int WM_PROFILE_INIT_CONSTANT_BITRATE = 3312;

        /// <summary>
        /// formatName is only stored and exposed through FormatName. profileName is kept so that
        /// the first profile list from native code can preselect the entry whose text matches it
        /// exactly. The -1 start index tells HandleMessage that no profile has been chosen yet, and
        /// the name match is applied only while it stays -1.
        /// </summary>
        public BaseProfileViewModel(String formatName, String profileName)
            : base(null)
        {
            _formatName = formatName;
            _initProfileName = profileName;
            _selectProfileIndex = -1;
            // Constructors run after field initializers, so this value replaces the long.MaxValue
            // that _maxTargetSize gets at its declaration. 107374182400 is 100 × 1024 × 1024 ×
            // 1024. The TargetSize setter sends a value to native code only while it lies between
            // MinTargetSize and this bound.
            _maxTargetSize = 107374182400; // 100G
        }
        /// <summary>
        /// Each read builds a new DelegateCommand around OnLoaded, so two reads return two distinct
        /// command objects rather than one cached instance. UnloadedCommand below follows the same
        /// rule.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<Object>(OnLoaded);
            }
        }
        public ICommand UnloadedCommand
        {
            get
            {
                return new DelegateCommand<Object>(OnUnloaded);
            }
        }
        void OnLoaded(Object sender)
        {
        }
        void OnUnloaded(Object sender)
        {
        }
        /// <summary>
        /// Returns the name passed to the constructor. Nothing in this class changes it afterwards.
        /// </summary>
        public String FormatName { get { return _formatName; } }

        #region Basic
        //set by c++
        private ObservableCollection<String> _profileList;
        /// <summary>
        /// The list is created on first read. There is no setter, so the same instance is only
        /// cleared and refilled, and a view bound to it keeps seeing the current contents. Only the
        /// WM_PROFILE_INIT_PROFILE case of HandleMessage fills it.
        /// </summary>
        public ObservableCollection<String> ProfileList
        {
            get
            {
                if (_profileList == null) _profileList = new ObservableCollection<String>();
                return _profileList;
            }
        }
        /// <summary>
        /// Enabled flags like this one start true and raise PropertyChanged only when the value
        /// really changes. They never call native code. HandleMessage sets this one from the list
        /// size, and EnableControl can override it with ProfileControl.ProfileComboBox.
        /// </summary>
        bool _profileComboBoxEnabled = true;
        public Boolean ProfileComboBoxEnabled
        {
            get
            {
                return _profileComboBoxEnabled;
            }
            set
            {
                if (_profileComboBoxEnabled != value)
                {
                    _profileComboBoxEnabled = value;
                    OnPropertyChanged("ProfileComboBoxEnabled");
                }
            }
        }

        /// <summary>
        /// Starts at -1 from the constructor. The setter refuses negative values, so once a profile
        /// is selected the index can only move to another non-negative value, never back to -1.
        /// </summary>
        private int _selectProfileIndex;
        public int SelectProfileIndex //profileindex
        {
            get
            {
                return _selectProfileIndex;
            }
            set
            {
                // A repeat of the current index and any negative value are both ignored. A write
                // of -1, such as a combo box reports when its items are cleared, therefore neither
                // notifies nor reaches native code.
                if (_selectProfileIndex != value && value >= 0)
                {
                    // The old index is captured before the field changes, so the queued callback
                    // can roll back to it if native code refuses the switch.
                    int prevProfile = _selectProfileIndex;
                    _selectProfileIndex = value;
                    OnPropertyChanged("SelectProfileIndex");
                    if (_selectProfileIndex >= 0)
                    {
                        // The native call is queued on the application dispatcher at Normal
                        // priority rather than made inline. The setter returns and the view shows
                        // the new selection before native code is asked to accept it.
                        Application.Current.Dispatcher.BeginInvoke
                        (
                            DispatcherPriority.Normal,
                            new Action(delegate()
                            {
                                // The lambda reads _selectProfileIndex when it runs, not when it
                                // was queued, so the index sent is whatever is held at that
                                // moment. AMC_PROFILE_SetID carries the index as its argument. A
                                // false return means native code did not accept the change.
                                if (AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_SetID, (IntPtr)_selectProfileIndex) == false)
                                {
                                    // user profile has been changed, so cancel the unsave changes. 
                                    if (prevProfile != _selectProfileIndex)
                                    {
                                        // Assigning through the property rather than the field
                                        // notifies the view and queues another SetID for the old
                                        // index. Example: the selection moves from 2 to 5 and
                                        // SetID(5) returns false, so the index returns to 2 and
                                        // SetID(2) is queued. If prevProfile is -1, the setter
                                        // drops the negative value and the refused index stays.
                                        SelectProfileIndex = prevProfile;
                                    }
                                }

                            }
                               )
                        );
                    }
                }
            }
        }
        //Video
        //Video Mode
        private ObservableCollection<String> _videoModeList;
        /// <summary>
        /// Created lazily like ProfileList. WM_PROFILE_INIT_VIDEO_MODE refills it, and
        /// EnableControl reaches its flag through ProfileControl.VideoModeComboBox.
        /// </summary>
        public ObservableCollection<String> VideoModeList
        {
            get
            {
                if (_videoModeList == null) _videoModeList = new ObservableCollection<String>();
                return _videoModeList;
            }
        }
        bool _videoModeComboBoxEnabled = true;
        public Boolean VideoModeComboBoxEnabled
        {
            get
            {
                return _videoModeComboBoxEnabled;
            }
            set
            {
                if (_videoModeComboBoxEnabled != value)
                {
                    _videoModeComboBoxEnabled = value;
                    OnPropertyChanged("VideoModeComboBoxEnabled");
                }
            }
        }
        /// <summary>
        /// Index setters of this form store the value, notify, and then forward it to native code
        /// under their own sub-command, but only for non-negative values. HandleMessage normally
        /// writes the field directly, so an index announced by native code is not sent back.
        /// </summary>
        private int _selectVideoModeIndex;
        public int SelectVideoModeIndex //videoModeIndex
        {
            get
            {
                return _selectVideoModeIndex;
            }
            set
            {
                if (_selectVideoModeIndex != value)
                {
                    _selectVideoModeIndex = value;
                    OnPropertyChanged("SelectVideoModeIndex");
                    if (value >= 0)
                    {
                        // The argument is a position in VideoModeList, sent as
                        // AMC_PROFILE_SetVideoMode. A -1 from the view is stored and shown but
                        // never sent.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_SetVideoMode, (IntPtr)_selectVideoModeIndex);
                    }
                }
            }
        }
        //Aspect Ratio
        private ObservableCollection<String> _aspectRatioList;
        /// <summary>
        /// WM_PROFILE_INIT_ASPECT_RATIO refills this list, and ProfileControl.AspectRatioComboBox
        /// reaches its enabled flag.
        /// </summary>
        public ObservableCollection<String> AspectRatioList
        {
            get
            {
                if (_aspectRatioList == null) _aspectRatioList = new ObservableCollection<String>();
                return _aspectRatioList;
            }
        }
        bool _aspectRatioComboBoxEnabled = true;
        public Boolean AspectRatioComboBoxEnabled
        {
            get
            {
                return _aspectRatioComboBoxEnabled;
            }
            set
            {
                if (_aspectRatioComboBoxEnabled != value)
                {
                    _aspectRatioComboBoxEnabled = value;
                    OnPropertyChanged("AspectRatioComboBoxEnabled");
                }
            }
        }
        private int _selectAspectRatioIndex;
        public int SelectAspectRatioIndex
        {
            get
            {
                return _selectAspectRatioIndex;
            }
            set
            {
                if (_selectAspectRatioIndex != value)
                {
                    _selectAspectRatioIndex = value;
                    OnPropertyChanged("SelectAspectRatioIndex");
                    if (value >= 0)
                    {
                        // Sends the aspect ratio position as AMC_PROFILE_SetAspectRatio.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_SetAspectRatio, (IntPtr)_selectAspectRatioIndex);
                    }
                }
            }
        }
        //Frame Rate
        private ObservableCollection<String> _frameRateList;
        /// <summary>
        /// WM_PROFILE_INIT_FRAMERATE refills this list, and ProfileControl.FrameRateComboBox
        /// reaches its enabled flag.
        /// </summary>
        public ObservableCollection<String> FrameRateList
        {
            get
            {
                if (_frameRateList == null) _frameRateList = new ObservableCollection<String>();
                return _frameRateList;
            }
        }
        bool _frameRateComboBoxEnabled = true;
        public Boolean FrameRateComboBoxEnabled
        {
            get
            {
                return _frameRateComboBoxEnabled;
            }
            set
            {
                if (_frameRateComboBoxEnabled != value)
                {
                    _frameRateComboBoxEnabled = value;
                    OnPropertyChanged("FrameRateComboBoxEnabled");
                }
            }
        }
        private int _selectFrameRateIndex;
        public int SelectFrameRateIndex
        {
            get
            {
                return _selectFrameRateIndex;
            }
            set
            {
                if (_selectFrameRateIndex != value)
                {
                    _selectFrameRateIndex = value;
                    OnPropertyChanged("SelectFrameRateIndex");
                    if (value >= 0)
                    {
                        // This setter passes value rather than the field. After the assignment
                        // above the two are equal, so native code gets the same number either way.
                        // The sample format and audio setters below do the same.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_SetFrameRate, (IntPtr)value);
                    }
                }
            }
        }
        //Sample Format
        private ObservableCollection<String> _sampleFormatList;
        /// <summary>
        /// WM_PROFILE_INIT_SAMPLE_FORMAT refills this list, and ProfileControl.SampleFormatComboBox
        /// reaches its enabled flag.
        /// </summary>
        public ObservableCollection<String> SampleFormatList
        {
            get
            {
                if (_sampleFormatList == null) _sampleFormatList = new ObservableCollection<String>();
                return _sampleFormatList;
            }
        }
        bool _sampleFormatComboBoxEnabled = true;
        public Boolean SampleFormatComboBoxEnabled
        {
            get
            {
                return _sampleFormatComboBoxEnabled;
            }
            set
            {
                if (_sampleFormatComboBoxEnabled != value)
                {
                    _sampleFormatComboBoxEnabled = value;
                    OnPropertyChanged("SampleFormatComboBoxEnabled");
                }
            }
        }
        private int _selectSampleFormatIndex;
        public int SelectSampleFormatIndex
        {
            get
            {
                return _selectSampleFormatIndex;
            }
            set
            {
                if (_selectSampleFormatIndex != value)
                {
                    _selectSampleFormatIndex = value;
                    OnPropertyChanged("SelectSampleFormatIndex");
                    if (value >= 0)
                    {
                        // Sends the sample format position as AMC_PROFILE_SetSampleFormat.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_SetSampleFormat, (IntPtr)value);
                    }
                }
            }
        }
        //Size
        private ObservableCollection<String> _sizeList;
        /// <summary>
        /// WM_PROFILE_INIT_SIZE refills this list. In EnableControl and ShowControl the id for it
        /// is ProfileControl.ResolutionComboBox, not a size id.
        /// </summary>
        public ObservableCollection<String> SizeList
        {
            get
            {
                if (_sizeList == null) _sizeList = new ObservableCollection<String>();
                return _sizeList;
            }
        }
        bool _sizeComboBoxEnabled = true;
        public Boolean SizeComboBoxEnabled
        {
            get
            {
                return _sizeComboBoxEnabled;
            }
            set
            {
                if (_sizeComboBoxEnabled != value)
                {
                    _sizeComboBoxEnabled = value;
                    OnPropertyChanged("SizeComboBoxEnabled");
                }
            }
        }
        /// <summary>
        /// Unlike most index fields, this one is assigned through its setter by HandleMessage. A
        /// changed, non-negative size index from WM_PROFILE_INIT_SIZE is therefore sent back under
        /// AMC_PROFILE_SetSize.
        /// </summary>
        private int _selectSizeIndex;
        public int SelectSizeIndex
        {
            get
            {
                return _selectSizeIndex;
            }
            set
            {
                if (_selectSizeIndex != value)
                {
                    _selectSizeIndex = value;
                    OnPropertyChanged("SelectSizeIndex");
                    if (value >= 0)
                    {
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetSize), (IntPtr)_selectSizeIndex);
                    }
                }
            }
        }
        /// <summary>
        /// This is a visibility flag rather than an enabled flag. Only ShowControl changes it, when
        /// it gets ProfileControl.ResolutionComboBox.
        /// </summary>
        bool _sizeComboBoxShowed = true;
        public Boolean SizeComboBoxShowed
        {
            get
            {
                return _sizeComboBoxShowed;
            }
            set
            {
                if (_sizeComboBoxShowed != value)
                {
                    _sizeComboBoxShowed = value;
                    OnPropertyChanged("SizeComboBoxShowed");
                }
            }
        }

        //Quality
        private ObservableCollection<String> _qualityList;
        /// <summary>
        /// WM_PROFILE_INIT_QUALITY_SETTING refills this list, and ProfileControl.QualityComboBox
        /// reaches its enabled flag.
        /// </summary>
        public ObservableCollection<String> QualityList
        {
            get
            {
                if (_qualityList == null) _qualityList = new ObservableCollection<String>();
                return _qualityList;
            }
        }
        bool _qualityComboBoxEnabled = true;
        public Boolean QualityComboBoxEnabled
        {
            get
            {
                return _qualityComboBoxEnabled;
            }
            set
            {
                if (_qualityComboBoxEnabled != value)
                {
                    _qualityComboBoxEnabled = value;
                    OnPropertyChanged("QualityComboBoxEnabled");
                }
            }
        }
        private int _selectQualityIndex;
        public int SelectQualityIndex
        {
            get
            {
                return _selectQualityIndex;
            }
            set
            {
                if (_selectQualityIndex != value)
                {
                    _selectQualityIndex = value;
                    OnPropertyChanged("SelectQualityIndex");
                    if (value >= 0)
                    {
                        // The position goes out as AMC_PROFILE_SetQualitySetting, matching the
                        // QUALITY_SETTING message that fills the list.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetQualitySetting), (IntPtr)_selectQualityIndex);
                    }
                }
            }
        }
        //encoding mode
        private ObservableCollection<String> _encodingModeList;
        /// <summary>
        /// WM_PROFILE_INIT_ENCODING_METHOD refills this list. EnableControl reaches its flag
        /// through ProfileControl.EncodingMethodComboBox, so both the "method" and "mode" names
        /// lead here.
        /// </summary>
        public ObservableCollection<String> EncodingModeList
        {
            get
            {
                if (_encodingModeList == null) _encodingModeList = new ObservableCollection<String>();
                return _encodingModeList;
            }
        }
        bool _encodingModeComboBoxEnabled = true;
        public Boolean EncodingModeComboBoxEnabled
        {
            get
            {
                return _encodingModeComboBoxEnabled;
            }
            set
            {
                if (_encodingModeComboBoxEnabled != value)
                {
                    _encodingModeComboBoxEnabled = value;
                    OnPropertyChanged("EncodingModeComboBoxEnabled");
                }
            }
        }
        private int _selectEncodingModeIndex;
        public int SelectEncodingModeIndex
        {
            get
            {
                return _selectEncodingModeIndex;
            }
            set
            {
                if (_selectEncodingModeIndex != value)
                {
                    _selectEncodingModeIndex = value;
                    OnPropertyChanged("SelectEncodingModeIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetEncodingMode.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetEncodingMode), (IntPtr)_selectEncodingModeIndex);
                    }
                }
            }
        }
        //smart encoding
        private ObservableCollection<String> _smartEncodingList;
        /// <summary>
        /// WM_PROFILE_INIT_SMART_ENCODING refills this list. Its combo box is the only control here
        /// with a tooltip property.
        /// </summary>
        public ObservableCollection<String> SmartEncodingList
        {
            get
            {
                if (_smartEncodingList == null) _smartEncodingList = new ObservableCollection<String>();
                return _smartEncodingList;
            }
        }
        bool _smartEncodingComboBoxEnabled = true;
        public Boolean SmartEncodingComboBoxEnabled
        {
            get
            {
                return _smartEncodingComboBoxEnabled;
            }
            set
            {
                if (_smartEncodingComboBoxEnabled != value)
                {
                    _smartEncodingComboBoxEnabled = value;
                    OnPropertyChanged("SmartEncodingComboBoxEnabled");
                }
            }
        }
        private int _selectSmartEncodingIndex;
        public int SelectSmartEncodingIndex
        {
            get
            {
                return _selectSmartEncodingIndex;
            }
            set
            {
                if (_selectSmartEncodingIndex != value)
                {
                    _selectSmartEncodingIndex = value;
                    OnPropertyChanged("SelectSmartEncodingIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetSmartEncoding.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetSmartEncoding), (IntPtr)_selectSmartEncodingIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged even when the string is
        /// unchanged. It is set only by ToolTipControl, which handles WM_PROFILE_TOOLTIP_CONTROL.
        /// </summary>
        String _smartEncodingComboBoxToolTip = String.Empty;
        public String SmartEncodingComboBoxToolTip
        {
            get
            {
                return _smartEncodingComboBoxToolTip;
            }
            set
            {
                _smartEncodingComboBoxToolTip = value;
                OnPropertyChanged("SmartEncodingComboBoxToolTip");
            }
        }

        // Media Type

        private ObservableCollection<String> _mediaTypeList;

        /// <summary>
        /// WM_PROFILE_INIT_MEDIATYPE refills this list. Unlike the other list messages, that case
        /// clears it only when the new payload has at least one entry, so an empty payload keeps
        /// the old media types.
        /// </summary>
        public ObservableCollection<String> MediaTypeList
        {
            get
            {
                if (_mediaTypeList == null)
                {
                    _mediaTypeList = new ObservableCollection<String>();
                }

                return _mediaTypeList;
            }
        }

        bool _mediaTypeComboBoxEnabled = true;
        public Boolean MediaTypeComboBoxEnabled
        {
            get
            {
                return _mediaTypeComboBoxEnabled;
            }
            set
            {
                if (_mediaTypeComboBoxEnabled != value)
                {
                    _mediaTypeComboBoxEnabled = value;
                    OnPropertyChanged("MediaTypeComboBoxEnabled");
                }
            }
        }

        private int _selectMediaTypeIndex;
        public int SelectMediaTypeIndex
        {
            get
            {
                return _selectMediaTypeIndex;
            }
            set
            {
                if (_selectMediaTypeIndex != value)
                {
                    _selectMediaTypeIndex = value;
                    OnPropertyChanged("SelectMediaTypeIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetMediaType.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command,(IntPtr)AMCProfileCommand.AMC_PROFILE_SetMediaType, (IntPtr)_selectMediaTypeIndex);
                    }
                }
            }
        }

        #endregion

        #region Video quality - Target size /Video quality
        /// <summary>
        /// Set once in the constructor and only read through FormatName.
        /// </summary>
        private String _formatName;
        /// <summary>
        /// Compared by exact, case-sensitive string equality with each name in a
        /// WM_PROFILE_INIT_PROFILE list while no profile is selected yet.
        /// </summary>
        private String _initProfileName;

        /// <summary>
        /// Enables the target-size option. It is separate from TargetSizeEditEnabled, which is the
        /// flag that also decides whether TargetSize edits reach native code.
        /// </summary>
        bool _targetSizeEnabled = true;
        public Boolean TargetSizeEnabled
        {
            get
            {
                return _targetSizeEnabled;
            }
            set
            {
                if (_targetSizeEnabled != value)
                {
                    _targetSizeEnabled = value;
                    OnPropertyChanged("TargetSizeEnabled");
                }
            }
        }

        /// <summary>
        /// Besides driving the edit box, this flag is tested by the TargetSize setter. While it is
        /// false, typed sizes are stored and shown but not sent to native code.
        /// </summary>
        bool _targeteSizeEditEnabled = true;
        public Boolean TargetSizeEditEnabled
        {
            get
            {
                return _targeteSizeEditEnabled;
            }
            set
            {
                if (_targeteSizeEditEnabled != value)
                {
                    _targeteSizeEditEnabled = value;
                    OnPropertyChanged("TargetSizeEditEnabled");
                }
            }
        }
        /// <summary>
        /// Paired with _videoQualityChecked. Both setters and CheckControl write the two fields as
        /// opposites, though both start false until the first change.
        /// </summary>
        bool _taregtSizeChecked;
        public Boolean TaregtSizeChecked
        {
            get
            {
                return _taregtSizeChecked;
            }
            set
            {
                if (_taregtSizeChecked != value)
                {
                    _taregtSizeChecked = value;
                    // The partner field is written directly instead of through
                    // VideoQualityChecked. Only AMC_PROFILE_TargetSizeChecked goes out for this
                    // toggle, while the view is told about both properties.
                    _videoQualityChecked = !value;

                    OnPropertyChanged("VideoQualityChecked");
                    OnPropertyChanged("TaregtSizeChecked");

                    // The new state is sent as 1 or 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_TargetSizeChecked, (IntPtr)(value ? 1 : 0));
                }
            }
        }
        /// <summary>
        /// Kept as long because the upper bound set by the constructor, 107374182400, is beyond the
        /// int range.
        /// </summary>
        long _targetSize;
        long _minTargetSize;
        long _maxTargetSize = 9223372036854775807;
        public long TargetSize
        {
            get
            {
                return _targetSize;
            }
            set
            {
                // Repeats and negative values are dropped without a notification.
                if (_targetSize != value && value >= 0)
                {
                    _targetSize = value;
                    OnPropertyChanged("TargetSize");
                    // A value outside the bounds, or typed while editing is disabled, is still
                    // stored and shown. It just isn't sent. Example with MinTargetSize 1000 and
                    // the constructor maximum: 500 is not sent, and 2000 is sent under
                    // AMC_PROFILE_TargetSizeValue if editing is enabled.
                    if (_targetSize >= _minTargetSize && _targetSize <= _maxTargetSize
                        && _targeteSizeEditEnabled)
                    {
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_TargetSizeValue, (IntPtr)_targetSize);
                    }
                }
            }
        }

        /// <summary>
        /// The bound setters reject negatives and repeats. They do not recheck the held TargetSize,
        /// so a new bound only affects the next TargetSize change.
        /// </summary>
        public long MinTargetSize
        {
            get
            {
                return _minTargetSize;
            }
            set
            {
                if (_minTargetSize != value && value >= 0)
                {
                    _minTargetSize = value;
                    OnPropertyChanged("MinTargetSize");
                }
            }
        }
        public long MaxTargetSize
        {
            get
            {
                return _maxTargetSize;
            }
            set
            {
                if (_maxTargetSize != value && value >= 0)
                {
                    _maxTargetSize = value;
                    OnPropertyChanged("MaxTargetSize");
                }
            }
        }
        /// <summary>
        /// Enables the video-quality option. EnableControl sets it for
        /// ProfileControl.VideoQualityBtn.
        /// </summary>
        bool _videoQualityEnabled = true;
        public Boolean VideoQualityEnabled
        {
            get
            {
                return _videoQualityEnabled;
            }
            set
            {
                if (_videoQualityEnabled != value)
                {
                    _videoQualityEnabled = value;
                    OnPropertyChanged("VideoQualityEnabled");
                }
            }
        }
        bool _videoQualityChecked;
        public Boolean VideoQualityChecked
        {
            get
            {
                return _videoQualityChecked;
            }
            set
            {
                if (_videoQualityChecked != value)
                {
                    // This mirrors TaregtSizeChecked. The target-size field is written directly,
                    // so only AMC_PROFILE_VideoQualityChecked, with 1 or 0, goes out for this
                    // toggle.
                    _videoQualityChecked = value;

                    OnPropertyChanged("VideoQualityChecked");
                    _taregtSizeChecked = !value;
                    OnPropertyChanged("TaregtSizeChecked");

                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_VideoQualityChecked, (IntPtr)(value ? 1 : 0));
                }
            }
        }

        /// <summary>
        /// Its partner is _sizeUserDefinedChecked, but this setter leaves that field alone. Only
        /// CheckControl sets the two as opposites.
        /// </summary>
        bool _sizeStandardChecked;
        public Boolean SizeStandardChecked
        {
            get
            {
                return _sizeStandardChecked;
            }
            set
            {
                if (_sizeStandardChecked != value)
                {
                    _sizeStandardChecked = value;
                    OnPropertyChanged("SizeStandardChecked");

                    // Sends the standard-size state as AMC_PROFILE_SizeStandardChecked with 1 or
                    // 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SizeStandardChecked), (IntPtr)(value ? 1 : 0));
                }
            }
        }

        bool _sizeStandardEnabled = true;
        public Boolean SizeStandardEnabled
        {
            get
            {
                return _sizeStandardEnabled;
            }
            set
            {
                if (_sizeStandardEnabled != value)
                {
                    _sizeStandardEnabled = value;
                    OnPropertyChanged("SizeStandardEnabled");
                }
            }
        }

        /// <summary>
        /// EnableControl sets this for ProfileControl.SizeUserDefinedBtn. It notifies on change
        /// only.
        /// </summary>
        bool _sizeUserDefinedEnabled = true;
        public Boolean SizeUserDefinedEnabled
        {
            get
            {
                return _sizeUserDefinedEnabled;
            }
            set
            {
                if (_sizeUserDefinedEnabled != value)
                {
                    _sizeUserDefinedEnabled = value;
                    OnPropertyChanged("SizeUserDefinedEnabled");
                }
            }
        }

        /// <summary>
        /// Starts true while _sizeStandardChecked starts false, so user-defined size is the initial
        /// choice until native code reports otherwise.
        /// </summary>
        bool _sizeUserDefinedChecked = true;
        public Boolean SizeUserDefinedChecked
        {
            get
            {
                return _sizeUserDefinedChecked;
            }
            set
            {
                if (_sizeUserDefinedChecked != value)
                {
                    _sizeUserDefinedChecked = value;
                    OnPropertyChanged("SizeUserDefinedChecked");

                    // Sends the user-defined state as AMC_PROFILE_SizeUserDefinedChecked with 1 or
                    // 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_SizeUserDefinedChecked, (IntPtr)(value ? 1 : 0));
                }
            }
        }

        bool _smartEncodingStandardEnabled = true;
        public Boolean SmartEncodingStandardEnabled
        {
            get
            {
                return _smartEncodingStandardEnabled;
            }
            set
            {
                if (_smartEncodingStandardEnabled != value)
                {
                    _smartEncodingStandardEnabled = value;
                    OnPropertyChanged("SmartEncodingStandardEnabled");
                }
            }
        }

        /// <summary>
        /// Visibility flag set only by ShowControl for ProfileControl.SmartEncodingStandardBtn.
        /// </summary>
        bool _smartEncodingStandardShowed = true;
        public Boolean SmartEncodingStandardShowed
        {
            get
            {
                return _smartEncodingStandardShowed;
            }
            set
            {
                if (_smartEncodingStandardShowed != value)
                {
                    _smartEncodingStandardShowed = value;
                    OnPropertyChanged("SmartEncodingStandardShowed");
                }
            }
        }

        /// <summary>
        /// Starts false. A view toggle sends AMC_PROFILE_SmartEncodingStandardChecked, while
        /// CheckControl writes the field directly and sends nothing.
        /// </summary>
        bool _smartEncodingStandardChecked;
        public Boolean SmartEncodingStandardChecked
        {
            get
            {
                return _smartEncodingStandardChecked;
            }
            set
            {
                if (_smartEncodingStandardChecked != value)
                {
                    _smartEncodingStandardChecked = value;
                    OnPropertyChanged("SmartEncodingStandardChecked");
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SmartEncodingStandardChecked), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        #endregion

        #region Resolution

        /// <summary>
        /// Unlike TargetSizeEditEnabled, this flag is not tested by the Bitrate setter. It only
        /// reaches the view.
        /// </summary>
        bool _bitrateEditEnabled = true;
        public Boolean BitrateEditEnabled
        {
            get
            {
                return _bitrateEditEnabled;
            }
            set
            {
                if (_bitrateEditEnabled != value)
                {
                    _bitrateEditEnabled = value;
                    OnPropertyChanged("BitrateEditEnabled");
                }
            }
        }

        /// <summary>
        /// Filled from the IntRangeMessage in WM_PROFILE_INIT_BITRATE: Min, Max, Special and
        /// Current. All four are 0 until that message arrives.
        /// </summary>
        int _bitrate;
        int _minBitrate;
        int _maxBitrate;
        /// <summary>
        /// Receives the range's Special field. In this class it is read only by its own property.
        /// </summary>
        int _limitedBitrate;

        public int Bitrate
        {
            get
            {
                return _bitrate;
            }
            set
            {
                // Any changed value is accepted, including a negative one, and the view is
                // notified before the range test decides whether native code hears of it.
                if (_bitrate != value)
                {
                    _bitrate = value;
                    OnPropertyChanged("Bitrate");
                    // Example with range 64 to 320: writing 400 notifies the view but sends
                    // nothing, and writing 256 sends AMC_PROFILE_Bitrate with 256. Before the
                    // first range message both bounds are 0, so only 0 would be sent.
                    if (_bitrate >= _minBitrate && _bitrate <= _maxBitrate)
                    {
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_Bitrate, (IntPtr)_bitrate);
                    }
                }
            }
        }

        public int MinBitrate
        {
            get
            {
                return _minBitrate;
            }
            set
            {
                // Negative bounds and repeats are refused. MaxBitrate and LimitedBitrate below
                // follow the same rule.
                if (_minBitrate != value && value >= 0)
                {
                    _minBitrate = value;
                    OnPropertyChanged("MinBitrate");
                }
            }
        }
        public int MaxBitrate
        {
            get
            {
                return _maxBitrate;
            }
            set
            {
                if (_maxBitrate != value && value >= 0)
                {
                    _maxBitrate = value;
                    OnPropertyChanged("MaxBitrate");
                }
            }
        }

        public int LimitedBitrate
        {
            get
            {
                return _limitedBitrate;
            }
            set
            {
                if (_limitedBitrate != value && value >= 0)
                {
                    _limitedBitrate = value;
                    OnPropertyChanged("LimitedBitrate");
                }
            }
        }


        /// <summary>
        /// EnableControl sets this for ProfileControl.WidthEdit. It does not affect whether Width
        /// changes are sent.
        /// </summary>
        bool _widthEditEnabled = true;
        public Boolean WidthEditEnabled
        {
            get
            {
                return _widthEditEnabled;
            }
            set
            {
                if (_widthEditEnabled != value)
                {
                    _widthEditEnabled = value;
                    OnPropertyChanged("WidthEditEnabled");
                }
            }
        }
        int _width;
        int _minWidth;
        int _maxWidth;

        /// <summary>
        /// Filled by WM_PROFILE_INIT_WIDTH, which writes the field directly so the reported width
        /// is not echoed back.
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged("Width");
                    // Like Bitrate, an out-of-range width is stored and shown but not sent.
                    // Example with range 16 to 1920: 2000 stays local and 1280 is sent as
                    // AMC_PROFILE_ResolutionWidth.
                    if (_width >= _minWidth && _width <= _maxWidth)
                    {
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_ResolutionWidth, (IntPtr)_width);
                    }
                }
            }
        }

        public int MinWidth
        {
            get
            {
                return _minWidth;
            }
            set
            {
                // Refuses negatives and repeats, and does not recheck the held width.
                if (_minWidth != value && value >= 0)
                {
                    _minWidth = value;
                    OnPropertyChanged("MinWidth");
                }
            }
        }
        public int MaxWidth
        {
            get
            {
                return _maxWidth;
            }
            set
            {
                if (_maxWidth != value && value >= 0)
                {
                    _maxWidth = value;
                    OnPropertyChanged("MaxWidth");
                }
            }
        }
        /// <summary>
        /// EnableControl sets this for ProfileControl.HeightEdit.
        /// </summary>
        bool _heightEditEnabled = true;
        public Boolean HeightEditEnabled
        {
            get
            {
                return _heightEditEnabled;
            }
            set
            {
                if (_heightEditEnabled != value)
                {
                    _heightEditEnabled = value;
                    OnPropertyChanged("HeightEditEnabled");
                }
            }
        }
        int _height;
        int _minHeight;
        int _maxHeight;

        /// <summary>
        /// Filled by WM_PROFILE_INIT_HEIGHT through the field, so the reported height is not sent
        /// back.
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    OnPropertyChanged("Height");
                    // Only heights between MinHeight and MaxHeight, inclusive, are sent as
                    // AMC_PROFILE_ResolutionHeight. Others stay in the view only.
                    if (_height >= _minHeight && _height <= _maxHeight)
                    {
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_ResolutionHeight, (IntPtr)_height);
                    }
                }
            }
        }

        public int MinHeight
        {
            get
            {
                return _minHeight;
            }
            set
            {
                if (_minHeight != value && value >= 0)
                {
                    _minHeight = value;
                    OnPropertyChanged("MinHeight");
                }
            }
        }
        public int MaxHeight
        {
            get
            {
                return _maxHeight;
            }
            set
            {
                if (_maxHeight != value && value >= 0)
                {
                    _maxHeight = value;
                    OnPropertyChanged("MaxHeight");
                }
            }
        }

        /// <summary>
        /// One flag covers both the width and the height box. ShowControl sets it for either
        /// WidthEdit or HeightEdit, so the later of the two messages decides for both.
        /// </summary>
        bool _widthHeightEditShowed = true;
        public Boolean WidthHeightEditShowed
        {
            get
            {
                return _widthHeightEditShowed;
            }
            set
            {
                if (_widthHeightEditShowed != value)
                {
                    _widthHeightEditShowed = value;
                    OnPropertyChanged("WidthHeightEditShowed");
                }
            }
        }

        /// <summary>
        /// Holds 50 until WM_PROFILE_INIT_ENCODER_QUALITY or the view changes it.
        /// </summary>
        int _encoderQuality = 50;

        /// <summary>
        /// Its backing field is declared after this property. Field order has no effect on the
        /// value here, since C# field initializers run before any property is used.
        /// </summary>
        public Boolean EncoderQualityEnabled
        {
            get
            {
                return _encoderQualityEnabled;
            }
            set
            {
                if (_encoderQualityEnabled != value)
                {
                    _encoderQualityEnabled = value;
                    OnPropertyChanged("EncoderQualityEnabled");
                }
            }
        }
        bool _encoderQualityEnabled = true;

        public int EncoderQuality
        {
            get
            {
                return _encoderQuality;
            }
            set
            {
                // There is no range test. Every change is sent as AMC_PROFILE_EncoderQuality,
                // including the value HandleMessage assigns through this setter.
                if (_encoderQuality != value)
                {
                    _encoderQuality = value;
                    OnPropertyChanged("EncoderQuality");

                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_EncoderQuality), (IntPtr)_encoderQuality);
                }
            }
        }

        #endregion

        #region Audio
        //Audio Type
        private ObservableCollection<String> _audioTypeList;
        /// <summary>
        /// WM_PROFILE_INIT_AUDIOFORMAT refills this list, and EnableControl reaches its flag
        /// through ProfileControl.AudioFormatComboBox.
        /// </summary>
        public ObservableCollection<String> AudioTypeList
        {
            get
            {
                if (_audioTypeList == null) _audioTypeList = new ObservableCollection<String>();
                return _audioTypeList;
            }
        }

        bool _audioTypeComboBoxEnabled = true;
        public Boolean AudioTypeComboBoxEnabled
        {
            get
            {
                return _audioTypeComboBoxEnabled;
            }
            set
            {
                if (_audioTypeComboBoxEnabled != value)
                {
                    _audioTypeComboBoxEnabled = value;
                    OnPropertyChanged("AudioTypeComboBoxEnabled");
                }
            }
        }
        private int _selectAudioTypeIndex;
        public int SelectAudioTypeIndex
        {
            get
            {
                return _selectAudioTypeIndex;
            }
            set
            {
                if (_selectAudioTypeIndex != value)
                {
                    _selectAudioTypeIndex = value;
                    OnPropertyChanged("SelectAudioTypeIndex");
                    if (value >= 0)
                    {
                        // Sends the audio type position as AMC_PROFILE_SetAudioType.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetAudioType), (IntPtr)_selectAudioTypeIndex);
                    }
                }

            }
        }

        //ND Audio Type
        private ObservableCollection<String> _NDAudioTypeList;
        /// <summary>
        /// This list and index are separate from AudioTypeList. WM_PROFILE_INIT_ND_AUDIOFORMAT
        /// fills it and ProfileControl.NDAudioFormatComboBox reaches its flag.
        /// </summary>
        public ObservableCollection<String> NDAudioTypeList
        {
            get
            {
                if (_NDAudioTypeList == null) _NDAudioTypeList = new ObservableCollection<String>();
                return _NDAudioTypeList;
            }
        }

        bool _NDAudioTypeComboBoxEnabled = true;
        public Boolean NDAudioTypeComboBoxEnabled
        {
            get
            {
                return _NDAudioTypeComboBoxEnabled;
            }
            set
            {
                if (_NDAudioTypeComboBoxEnabled != value)
                {
                    _NDAudioTypeComboBoxEnabled = value;
                    OnPropertyChanged("NDAudioTypeComboBoxEnabled");
                }
            }
        }
        private int _selectNDAudioTypeIndex;
        public int SelectNDAudioTypeIndex
        {
            get
            {
                return _selectNDAudioTypeIndex;
            }
            set
            {
                if (_selectNDAudioTypeIndex != value)
                {
                    _selectNDAudioTypeIndex = value;
                    OnPropertyChanged("SelectNDAudioTypeIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetNDAudioType.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetNDAudioType), (IntPtr)_selectNDAudioTypeIndex);
                    }
                }
            }
        }

        /// <summary>
        /// EnableControl sets this for ProfileControl.AudioSurroundBtn.
        /// </summary>
        bool _surroundEnabled = true;
        public Boolean SurroundEnabled
        {
            get
            {
                return _surroundEnabled;
            }
            set
            {
                if (_surroundEnabled != value)
                {
                    _surroundEnabled = value;
                    OnPropertyChanged("SurroundEnabled");
                }
            }
        }
        /// <summary>
        /// Surround and stereo are independent here. Neither setter nor CheckControl changes the
        /// other flag.
        /// </summary>
        bool _surroundChecked;
        public Boolean SurroundChecked
        {
            get
            {
                return _surroundChecked;
            }
            set
            {
                if (_surroundChecked != value)
                {
                    _surroundChecked = value;
                    OnPropertyChanged("SurroundChecked");
                    // Sends the surround state as AMC_PROFILE_SurroundChecked with 1 or 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SurroundChecked), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        bool _stereoEnabled = true;
        public Boolean StereoEnabled
        {
            get
            {
                return _stereoEnabled;
            }
            set
            {
                if (_stereoEnabled != value)
                {
                    _stereoEnabled = value;
                    OnPropertyChanged("StereoEnabled");
                }
            }
        }
        /// <summary>
        /// Starts true, while surround starts false.
        /// </summary>
        bool _stereoChecked = true;
        public Boolean StereoChecked
        {
            get
            {
                return _stereoChecked;
            }
            set
            {
                if (_stereoChecked != value)
                {
                    _stereoChecked = value;
                    OnPropertyChanged("StereoChecked");
                    // Sends the stereo state as AMC_PROFILE_StereoChecked with 1 or 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_StereoChecked), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        /// <summary>
        /// EnableControl sets this for ProfileControl.MotionBtn.
        /// </summary>
        bool _motionAdaptiveEnabled = true;
        public Boolean MotionAdaptiveEnabled
        {
            get
            {
                return _motionAdaptiveEnabled;
            }
            set
            {
                if (_motionAdaptiveEnabled != value)
                {
                    _motionAdaptiveEnabled = value;
                    OnPropertyChanged("MotionAdaptiveEnabled");
                }
            }
        }
        bool _motionAdaptiveChecked;
        public Boolean MotionAdaptiveChecked
        {
            get
            {
                return _motionAdaptiveChecked;
            }
            set
            {
                if (_motionAdaptiveChecked != value)
                {
                    _motionAdaptiveChecked = value;
                    OnPropertyChanged("MotionAdaptiveChecked");
                    // The sub-command is AMC_MotionAdaptive, without the AMC_PROFILE_ prefix, but
                    // it still goes under AMC_PROFILE_Command with 1 or 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_MotionAdaptive), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        /// <summary>
        /// Enabled flag for the motion deinterlace option, set by EnableControl for
        /// ProfileControl.MotionDeinterlaceBtn. The property keeps the spelling
        /// MontionDeinterlaceEnabled, which bindings must match.
        /// </summary>
        bool _montionDeinterlaceEnabled = true;
        public Boolean MontionDeinterlaceEnabled
        {
            get
            {
                return _montionDeinterlaceEnabled;
            }
            set
            {
                if (_montionDeinterlaceEnabled != value)
                {
                    _montionDeinterlaceEnabled = value;
                    OnPropertyChanged("MontionDeinterlaceEnabled");
                }
            }
        }
        bool _motionDeinterlaceChecked;
        public Boolean MotionDeinterlaceChecked
        {
            get
            {
                return _motionDeinterlaceChecked;
            }
            set
            {
                if (_motionDeinterlaceChecked != value)
                {
                    _motionDeinterlaceChecked = value;
                    OnPropertyChanged("MotionDeinterlaceChecked");
                    // Sent as AMC_MotionDeinterlace with 1 or 0. CheckControl writes the field
                    // directly, so reported states are not echoed.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_MotionDeinterlace), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        /// <summary>
        /// WM_PROFILE_INIT_FREQUENCY refills this list, and ProfileControl.FrequencyComboBox
        /// reaches its flag.
        /// </summary>
        private ObservableCollection<String> _audioFreqList;
        public ObservableCollection<String> AudioFreqList
        {
            get
            {
                if (_audioFreqList == null) _audioFreqList = new ObservableCollection<String>();
                return _audioFreqList;
            }
        }
        bool _audioFreqComboBoxEnabled = true;
        public Boolean AudioFreqComboBoxEnabled
        {
            get
            {
                return _audioFreqComboBoxEnabled;
            }
            set
            {
                if (_audioFreqComboBoxEnabled != value)
                {
                    _audioFreqComboBoxEnabled = value;
                    OnPropertyChanged("AudioFreqComboBoxEnabled");
                }
            }
        }
        private int _selectAudioFreqIndex;
        public int SelectAudioFreqIndex
        {
            get
            {
                return _selectAudioFreqIndex;
            }
            set
            {
                if (_selectAudioFreqIndex != value)
                {
                    _selectAudioFreqIndex = value;
                    OnPropertyChanged("SelectAudioFreqIndex");
                    if (value >= 0)
                    {
                        // Sends the frequency position as AMC_PROFILE_SetAudioFreq.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetAudioFreq), (IntPtr)value);
                    }
                }
            }
        }
        //Audio Bitrate bps
        private ObservableCollection<String> _audioBPSList;
        /// <summary>
        /// WM_PROFILE_INIT_BITS_PER_SAMPLE refills this list, and
        /// ProfileControl.BitsPerSampleComboBox reaches its flag.
        /// </summary>
        public ObservableCollection<String> AudioBPSList
        {
            get
            {
                if (_audioBPSList == null) _audioBPSList = new ObservableCollection<String>();
                return _audioBPSList;
            }
        }
        bool _audioBPSComboBoxEnabled = true;
        public Boolean AudioBPSComboBoxEnabled
        {
            get
            {
                return _audioBPSComboBoxEnabled;
            }
            set
            {
                if (_audioBPSComboBoxEnabled != value)
                {
                    _audioBPSComboBoxEnabled = value;
                    OnPropertyChanged("AudioBPSComboBoxEnabled");
                }
            }
        }
        private int _selectAudioBPSIndex;
        public int SelectAudioBPSIndex
        {
            get
            {
                return _selectAudioBPSIndex;
            }
            set
            {
                if (_selectAudioBPSIndex != value)
                {
                    _selectAudioBPSIndex = value;
                    OnPropertyChanged("SelectAudioBPSIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetAudioBitsPerSample.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetAudioBitsPerSample), (IntPtr)value);
                    }
                }
            }
        }

        /// <summary>
        /// WM_PROFILE_INIT_CHANNELS refills this list, and ProfileControl.ChannelsComboBox reaches
        /// its flag.
        /// </summary>
        private ObservableCollection<String> _audioChannelList;
        public ObservableCollection<String> AudioChannelList
        {
            get
            {
                if (_audioChannelList == null) _audioChannelList = new ObservableCollection<String>();
                return _audioChannelList;
            }
        }
        bool _audioChannelComboBoxEnabled = true;
        public Boolean AudioChannelComboBoxEnabled
        {
            get
            {
                return _audioChannelComboBoxEnabled;
            }
            set
            {
                if (_audioChannelComboBoxEnabled != value)
                {
                    _audioChannelComboBoxEnabled = value;
                    OnPropertyChanged("AudioChannelComboBoxEnabled");
                }
            }
        }
        private int _selectAudioChannelIndex;
        public int SelectAudioChannelIndex
        {
            get
            {
                return _selectAudioChannelIndex;
            }
            set
            {
                if (_selectAudioChannelIndex != value)
                {
                    _selectAudioChannelIndex = value;
                    OnPropertyChanged("SelectAudioChannelIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetAudioChannel.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetAudioChannel), (IntPtr)value);
                    }
                }
            }
        }
        //audioencoder
        private ObservableCollection<String> _audioEncoderList;
        /// <summary>
        /// WM_PROFILE_INIT_AUDIO_ENCODER refills this list, and ProfileControl.AudioEncoderComboBox
        /// reaches its flag. This is separate from ConfigAudioEncoderEnabled, which belongs to
        /// ProfileControl.AudioEncoderBtn.
        /// </summary>
        public ObservableCollection<String> AudioEncoderList
        {
            get
            {
                if (_audioEncoderList == null) _audioEncoderList = new ObservableCollection<String>();
                return _audioEncoderList;
            }
        }
        bool _audioEncoderComboBoxEnabled = true;
        public Boolean AudioEncoderComboBoxEnabled
        {
            get
            {
                return _audioEncoderComboBoxEnabled;
            }
            set
            {
                if (_audioEncoderComboBoxEnabled != value)
                {
                    _audioEncoderComboBoxEnabled = value;
                    OnPropertyChanged("AudioEncoderComboBoxEnabled");
                }
            }
        }
        private int _selectAudioEncoderIndex;
        public int SelectAudioEncoderIndex
        {
            get
            {
                return _selectAudioEncoderIndex;
            }
            set
            {
                if (_selectAudioEncoderIndex != value)
                {
                    _selectAudioEncoderIndex = value;
                    OnPropertyChanged("SelectAudioEncoderIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetAudioEncoder.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetAudioEncoder), (IntPtr)value);
                    }
                }
            }
        }
        //ipad
        private ObservableCollection<String> _wmaProfileList;
        /// <summary>
        /// WM_PROFILE_INIT_WMAPROFILE refills this list, and ProfileControl.WMAProfileComboBox
        /// reaches its flag.
        /// </summary>
        public ObservableCollection<String> WmaProfileList
        {
            get
            {
                if (_wmaProfileList == null) _wmaProfileList = new ObservableCollection<String>();
                return _wmaProfileList;
            }
        }
        bool _wmaProfileComboBoxEnabled = true;
        public Boolean WmaProfileComboBoxEnabled
        {
            get
            {
                return _wmaProfileComboBoxEnabled;
            }
            set
            {
                if (_wmaProfileComboBoxEnabled != value)
                {
                    _wmaProfileComboBoxEnabled = value;
                    OnPropertyChanged("WmaProfileComboBoxEnabled");
                }
            }
        }
        private int _selectWmaProfileIndex;
        public int SelectWmaProfileIndex
        {
            get
            {
                return _selectWmaProfileIndex;
            }
            set
            {
                if (_selectWmaProfileIndex != value)
                {
                    _selectWmaProfileIndex = value;
                    OnPropertyChanged("SelectWmaProfileIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetWmaProfile.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetWmaProfile), (IntPtr)value);
                    }
                }
            }
        }
        /// <summary>
        /// WM_PROFILE_INIT_CONSTANT_BITRATE refills this list, and
        /// ProfileControl.ConstantBitrateComboBox reaches its flag.
        /// </summary>
        private ObservableCollection<String> _constantBitrateList;
        public ObservableCollection<String> ConstantBitrateList
        {
            get
            {
                if (_constantBitrateList == null) _constantBitrateList = new ObservableCollection<String>();
                return _constantBitrateList;
            }
        }
        bool _constantBitrateComboBoxEnabled = true;
        public Boolean ConstantBitrateComboBoxEnabled
        {
            get
            {
                return _constantBitrateComboBoxEnabled;
            }
            set
            {
                if (_constantBitrateComboBoxEnabled != value)
                {
                    _constantBitrateComboBoxEnabled = value;
                    OnPropertyChanged("ConstantBitrateComboBoxEnabled");
                }
            }
        }
        private int _selectConstantBitrateIndex;
        public int SelectConstantBitrateIndex
        {
            get
            {
                return _selectConstantBitrateIndex;
            }
            set
            {
                if (_selectConstantBitrateIndex != value)
                {
                    _selectConstantBitrateIndex = value;
                    OnPropertyChanged("SelectConstantBitrateIndex");
                    if (value >= 0)
                    {
                        // The sub-command here is AMC_PROFILE_ConstantBitrate, without a Set
                        // prefix. It carries the list position.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_ConstantBitrate), (IntPtr)value);
                    }
                }
            }
        }
        /// <summary>
        /// WM_PROFILE_INIT_VIDEOFORMAT refills this list, and ProfileControl.VideoFormatComboBox
        /// reaches its flag.
        /// </summary>
        private ObservableCollection<String> _videoFormatList;

        public ObservableCollection<String> VideoFormatList
        {
            get
            {
                if (_videoFormatList == null) _videoFormatList = new ObservableCollection<String>();
                return _videoFormatList;
            }
        }
        bool _videoFormatComboBoxEnabled = true;
        public Boolean VideoFormatComboBoxEnabled
        {
            get
            {
                return _videoFormatComboBoxEnabled;
            }
            set
            {
                if (_videoFormatComboBoxEnabled != value)
                {
                    _videoFormatComboBoxEnabled = value;
                    OnPropertyChanged("VideoFormatComboBoxEnabled");
                }
            }
        }
        private int _selectVideoFormatIndex;
        public int SelectVideoFormatIndex
        {
            get
            {
                return _selectVideoFormatIndex;
            }
            set
            {
                if (_selectVideoFormatIndex != value)
                {
                    _selectVideoFormatIndex = value;
                    OnPropertyChanged("SelectVideoFormatIndex");
                    if (value >= 0)
                    {
                        // Sends the position as AMC_PROFILE_SetVideoFormat.
                        AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_SetVideoFormat), (IntPtr)value);
                    }
                }
            }
        }
        /// <summary>
        /// Starts true while VariableBitrateChecked starts false. Neither this setter nor
        /// CheckControl touches the other flag.
        /// </summary>
        bool _constantBitrateChecked = true;
        public Boolean ConstantBitrateChecked
        {
            get
            {
                return _constantBitrateChecked;
            }
            set
            {
                if (_constantBitrateChecked != value)
                {
                    _constantBitrateChecked = value;
                    OnPropertyChanged("ConstantBitrateChecked");
                    // Sends the constant-bitrate state as AMC_PROFILE_ConstantBitrateChecked with
                    // 1 or 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_ConstantBitrateChecked), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        bool _variableBitrateChecked = false;
        public Boolean VariableBitrateChecked
        {
            get
            {
                return _variableBitrateChecked;
            }
            set
            {
                if (_variableBitrateChecked != value)
                {
                    _variableBitrateChecked = value;
                    OnPropertyChanged("VariableBitrateChecked");
                    // Sends the variable-bitrate state as AMC_PROFILE_VariableBitrateChecked with
                    // 1 or 0.
                    AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)(AMCProfileCommand.AMC_PROFILE_VariableBitrateChecked), (IntPtr)(value ? 1 : 0));
                }
            }
        }
        #endregion

        #region Bottom Buttons

        /// <summary>
        /// Both bottom-button flags start false, so the delete and save-as buttons stay disabled
        /// until EnableControl turns them on.
        /// </summary>
        bool _deleteProfileEnable;
        public Boolean DeleteProfileEnable
        {
            get
            {
                return _deleteProfileEnable;
            }
            set
            {
                if (_deleteProfileEnable != value)
                {
                    _deleteProfileEnable = value;
                    OnPropertyChanged("DeleteProfileEnable");
                }
            }
        }

        bool _saveAsProfileEnable;
        public Boolean SaveAsProfileEnable
        {
            get
            {
                return _saveAsProfileEnable;
            }
            set
            {
                if (_saveAsProfileEnable != value)
                {
                    _saveAsProfileEnable = value;
                    OnPropertyChanged("SaveAsProfileEnable");
                }
            }
        }

        private DelegateCommand<object> _saveProfileCommand;//save as profile
        public DelegateCommand<object> SaveProfileCommand
        {
            get
            {
                if (_saveProfileCommand == null)
                {
                    // The command is built once on first read and cached. Its can-execute
                    // predicate always returns true, so the command never reports itself
                    // unavailable.
                    _saveProfileCommand = new DelegateCommand<object>((param) => { this.SaveProfile(); }, (param) => true);
                }

                return _saveProfileCommand;
            }
        }
        /// <summary>
        /// Shows a modal SaveProfileDlg. Only a true result sends AMC_PROFILE_AddNew, with a
        /// pointer to a UTF-16 copy of the entered name that Marshal.StringToHGlobalUni places in
        /// unmanaged memory.
        /// </summary>
        internal void SaveProfile()
        {
            SaveProfileDlg dlg = new SaveProfileDlg();
            Nullable<Boolean> result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool. A cancelled or closed dialog yields false or
            // null, and then nothing is sent.
            if(result.HasValue && result.Value == true)
            {               
                AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_AddNew, Marshal.StringToHGlobalUni(dlg.ProfileName));
            }
        }

        private DelegateCommand<object> _delProfileCommand;//del profile
        public DelegateCommand<object> DeleteProfileCommand
        {
            get
            {
                if (_delProfileCommand == null)
                {
                    // Cached on first read like the save command. It always reports that it can
                    // execute.
                    _delProfileCommand = new DelegateCommand<object>((param) => { this.DelProfile(); }, (param) => true);
                }
                return _delProfileCommand;
            }
        }
        /// <summary>
        /// Sends AMC_PROFILE_Delete with a zero argument, so no profile index is passed.
        /// ProfileList and the selection are not changed here; they change only when a later
        /// WM_PROFILE_INIT_PROFILE arrives.
        /// </summary>
        internal void DelProfile()
        {
            AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_Delete, IntPtr.Zero);
        }
        #endregion

        #region Custom
        /// <summary>
        /// Starts false. EnableControl sets it for ProfileControl.VideoEncoderBtn.
        /// </summary>
        bool _configVideoEncoderEnabled;
        public Boolean ConfigVideoEncoderEnabled
        {
            get
            {
                return _configVideoEncoderEnabled;
            }
            set
            {
                if (_configVideoEncoderEnabled != value)
                {
                    _configVideoEncoderEnabled = value;
                    OnPropertyChanged("ConfigVideoEncoderEnabled");
                }
            }
        }

        private DelegateCommand<object> _configVideoEncoderCommand;
        public DelegateCommand<object> ConfigVideoEncoderCommand
        {
            get
            {
                if (_configVideoEncoderCommand == null)
                {
                    _configVideoEncoderCommand = new DelegateCommand<object>((param) => { this.ConfigVideoEncoder(); }, (param) => true);
                }
                return _configVideoEncoderCommand;
            }
        }
        /// <summary>
        /// Sends AMC_PROFILE_ConfigVideoEncoder with a zero argument and changes no state in this
        /// class.
        /// </summary>
        internal void ConfigVideoEncoder()
        {
            AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_ConfigVideoEncoder, IntPtr.Zero);
        }


        /// <summary>
        /// Starts false. EnableControl sets it for ProfileControl.AudioEncoderBtn.
        /// </summary>
        bool _configAudioEncoderEnabled;
        public Boolean ConfigAudioEncoderEnabled
        {
            get
            {
                return _configAudioEncoderEnabled;
            }
            set
            {
                if (_configAudioEncoderEnabled != value)
                {
                    _configAudioEncoderEnabled = value;
                    OnPropertyChanged("ConfigAudioEncoderEnabled");
                }
            }
        }
        private DelegateCommand<object> _configAudioEncoderCommand;
        public DelegateCommand<object> ConfigAudioEncoderCommand
        {
            get
            {
                if (_configAudioEncoderCommand == null)
                {
                    _configAudioEncoderCommand = new DelegateCommand<object>((param) => { this.ConfigAudioEncoder(); }, (param) => true);
                }
                return _configAudioEncoderCommand;
            }
        }
        /// <summary>
        /// Sends AMC_PROFILE_ConfigAudioEncoder with a zero argument and changes no state in this
        /// class.
        /// </summary>
        internal void ConfigAudioEncoder()
        {
            AMCMethods.CommandHandler(AMCCommandId.AMC_PROFILE_Command, (IntPtr)AMCProfileCommand.AMC_PROFILE_ConfigAudioEncoder, IntPtr.Zero);
        }
        #endregion
        #region Utilities

        /// <summary>
        /// Splits on CRLF and drops empty pieces. Example: "A\r\nB\r\n\r\n" gives ["A", "B"], while
        /// a bare \n is not a separator, so "A\nB" stays one entry. Null or empty input gives null
        /// rather than an empty array, which is why every caller checks for null.
        /// </summary>
        private String[] ParseArrayString(String str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                return str.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }
        /// <summary>
        /// Applies one message from native code, and unknown ids change nothing. In the list cases
        /// a non-zero wParam clears and refills the matching collection, a non-negative lParam
        /// becomes the selected index, and the combo box is enabled only for two or more entries.
        /// Range, control and scalar cases follow after the lists.
        /// </summary>
        public void HandleMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case WM_PROFILE_INIT_PROFILE:
                    // A zero wParam skips the rebuild, but the selection step below still runs
                    // against the current list.
                    if (wParam != IntPtr.Zero)
                    {
                        // Marshal.PtrToStringUni reads a null-terminated UTF-16 string starting at
                        // wParam.
                        String[] arrayList = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (arrayList != null && arrayList.Length > 0)
                        {
                            // The list is rebuilt only when the entry count differs. Example:
                            // three names held and three names arriving means no Clear, so the
                            // held names and their order stay even if the new names differ.
                            if (ProfileList.Count != arrayList.Length)
                            {
                                ProfileList.Clear();
                                for (int i = 0; i < arrayList.Length; ++i)
                                {
                                    // The name match applies only while the index is still -1 from
                                    // the constructor, so only the first matching list preselects
                                    // a profile. The field is written directly, so no SetID is
                                    // queued for that match.
                                    if (arrayList[i] == _initProfileName)
                                    {
                                        if (_selectProfileIndex < 0)
                                        {
                                            _selectProfileIndex = i;
                                            OnPropertyChanged("SelectProfileIndex");
                                        }
                                    }
                                    // _profileList is non-null here because the ProfileList getter
                                    // above has created it.
                                    _profileList.Add(arrayList[i]);
                                }

                            }
                        }

                        // These are raised whenever wParam is non-zero, even if the list was kept,
                        // so the view re-reads both.
                        OnPropertyChanged("ProfileList");
                        OnPropertyChanged("SelectProfileIndex");
                    }
                    // A non-negative lParam goes through the SelectProfileIndex setter, so a real
                    // change is shown and queued as AMC_PROFILE_SetID. Example: the name match set
                    // 3, so lParam 3 sends nothing, while lParam 1 shows index 1 and queues
                    // SetID(1).
                    if (ProfileList.Count > 0 && (int)lParam >= 0)
                    {
                        SelectProfileIndex = (int)lParam;
                    }
                    // Example: one profile disables the combo box and two or more enable it. An
                    // empty list also disables it.
                    ProfileComboBoxEnabled = ProfileList.Count > 1;
                    break;
                case WM_PROFILE_INIT_VIDEO_MODE:
                    if (wParam != IntPtr.Zero)
                    {
                        // The list is cleared before parsing. A non-zero wParam pointing to an
                        // empty string therefore leaves the list empty and the combo box disabled.
                        VideoModeList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _videoModeList.Add(entries[i]);
                            }
                        }
                    }
                    if (VideoModeList.Count > 0 && (int)lParam >= 0)
                    {
                        // The field is written directly, so the index reported by native code is
                        // not sent back as AMC_PROFILE_SetVideoMode.
                        _selectVideoModeIndex = (int)lParam;
                        OnPropertyChanged("SelectVideoModeIndex");
                    }
                    VideoModeComboBoxEnabled = VideoModeList.Count > 1;
                    break;
                // Same pattern as video mode: clear, refill, take the lParam index into the field
                // without echo, and enable for two or more entries.
                case WM_PROFILE_INIT_ASPECT_RATIO:
                    if (wParam != IntPtr.Zero)
                    {
                        AspectRatioList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _aspectRatioList.Add(entries[i]);
                            }
                        }
                    }
                    if (AspectRatioList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectAspectRatioIndex = (int)lParam;
                        OnPropertyChanged("SelectAspectRatioIndex");
                    }
                    AspectRatioComboBoxEnabled = AspectRatioList.Count > 1;
                    break;
                // Same pattern for frame rates. A negative lParam keeps the index already held.
                case WM_PROFILE_INIT_FRAMERATE:
                    if (wParam != IntPtr.Zero)
                    {
                        FrameRateList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _frameRateList.Add(entries[i]);
                            }
                        }
                    }
                    if (FrameRateList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectFrameRateIndex = (int)lParam;
                        OnPropertyChanged("SelectFrameRateIndex");
                    }
                    FrameRateComboBoxEnabled = FrameRateList.Count > 1;
                    break;
                // Same pattern for sample formats.
                case WM_PROFILE_INIT_SAMPLE_FORMAT:
                    if (wParam != IntPtr.Zero)
                    {
                        SampleFormatList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _sampleFormatList.Add(entries[i]);
                            }
                        }
                    }
                    if (SampleFormatList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectSampleFormatIndex = (int)lParam;
                        OnPropertyChanged("SelectSampleFormatIndex");
                    }
                    SampleFormatComboBoxEnabled = SampleFormatList.Count > 1;
                    break;
                // The list handling matches the others. Selection differs, as the next step shows.
                case WM_PROFILE_INIT_SIZE:
                    if (wParam != IntPtr.Zero)
                    {
                        SizeList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _sizeList.Add(entries[i]);
                            }
                        }
                    }
                    // There is no lParam check here. The value goes through SelectSizeIndex, whose
                    // own check drops negatives, and a changed non-negative index is sent back as
                    // AMC_PROFILE_SetSize.
                    if (SizeList.Count > 0)
                    {
                        SelectSizeIndex = (int)lParam;
                    }
                    SizeComboBoxEnabled = SizeList.Count > 1;
                    break;
                // Same pattern for quality settings. The index field is written directly, so
                // nothing is echoed.
                case WM_PROFILE_INIT_QUALITY_SETTING:
                    if (wParam != IntPtr.Zero)
                    {
                        QualityList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _qualityList.Add(entries[i]);
                            }
                        }
                    }
                    if (QualityList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectQualityIndex = (int)lParam;
                        OnPropertyChanged("SelectQualityIndex");
                    }
                    QualityComboBoxEnabled = QualityList.Count > 1;
                    break;
                // Same pattern for encoding methods, stored in EncodingModeList.
                case WM_PROFILE_INIT_ENCODING_METHOD:
                    if (wParam != IntPtr.Zero)
                    {
                        EncodingModeList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _encodingModeList.Add(entries[i]);
                            }
                        }
                    }
                    if (EncodingModeList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectEncodingModeIndex = (int)lParam;
                        OnPropertyChanged("SelectEncodingModeIndex");
                    }
                    EncodingModeComboBoxEnabled = EncodingModeList.Count > 1;
                    break;
                // Same pattern for smart encoding entries.
                case WM_PROFILE_INIT_SMART_ENCODING:
                    if (wParam != IntPtr.Zero)
                    {
                        SmartEncodingList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _smartEncodingList.Add(entries[i]);
                            }
                        }
                    }
                    if (SmartEncodingList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectSmartEncodingIndex = (int)lParam;
                        OnPropertyChanged("SelectSmartEncodingIndex");
                    }
                    SmartEncodingComboBoxEnabled = SmartEncodingList.Count > 1;
                    break;
                // The audio format message fills AudioTypeList and its index, not a list named
                // after formats.
                case WM_PROFILE_INIT_AUDIOFORMAT:
                    if (wParam != IntPtr.Zero)
                    {
                        AudioTypeList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _audioTypeList.Add(entries[i]);
                            }
                        }
                    }
                    if (AudioTypeList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectAudioTypeIndex = (int)lParam;
                        OnPropertyChanged("SelectAudioTypeIndex");
                    }
                    AudioTypeComboBoxEnabled = AudioTypeList.Count > 1;
                    break;
                // Same pattern for the separate ND audio list.
                case WM_PROFILE_INIT_ND_AUDIOFORMAT:
                    if (wParam != IntPtr.Zero)
                    {
                        NDAudioTypeList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _NDAudioTypeList.Add(entries[i]);
                            }
                        }
                    }
                    if (NDAudioTypeList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectNDAudioTypeIndex = (int)lParam;
                        OnPropertyChanged("SelectNDAudioTypeIndex");
                    }
                    NDAudioTypeComboBoxEnabled = _NDAudioTypeList.Count > 1;
                    break;
                // Unlike other list cases, the clear happens inside the entries check. A null or
                // empty payload keeps the previous media types.
                case WM_PROFILE_INIT_MEDIATYPE:
                    if (wParam != IntPtr.Zero)
                    {
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            MediaTypeList.Clear();
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _mediaTypeList.Add(entries[i]);
                            }
                        }
                    }
                    if (MediaTypeList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectMediaTypeIndex = (int)lParam;
                        OnPropertyChanged("SelectMediaTypeIndex");
                    }
                    MediaTypeComboBoxEnabled = MediaTypeList.Count > 1;
                    break;

                // Same pattern for audio frequencies.
                case WM_PROFILE_INIT_FREQUENCY:
                    if (wParam != IntPtr.Zero)
                    {
                        AudioFreqList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _audioFreqList.Add(entries[i]);
                            }
                        }
                    }
                    if (AudioFreqList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectAudioFreqIndex = (int)lParam;
                        OnPropertyChanged("SelectAudioFreqIndex");
                    }
                    AudioFreqComboBoxEnabled = AudioFreqList.Count > 1;
                    break;
                // Same pattern for bits per sample.
                case WM_PROFILE_INIT_BITS_PER_SAMPLE:
                    if (wParam != IntPtr.Zero)
                    {
                        AudioBPSList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _audioBPSList.Add(entries[i]);
                            }
                        }
                    }
                    if (AudioBPSList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectAudioBPSIndex = (int)lParam;
                        OnPropertyChanged("SelectAudioBPSIndex");
                    }
                    AudioBPSComboBoxEnabled = AudioBPSList.Count > 1;
                    break;

                // Same pattern for audio channels.
                case WM_PROFILE_INIT_CHANNELS:
                    if (wParam != IntPtr.Zero)
                    {
                        AudioChannelList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _audioChannelList.Add(entries[i]);
                            }
                        }
                    }
                    if (AudioChannelList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectAudioChannelIndex = (int)lParam;
                        OnPropertyChanged("SelectAudioChannelIndex");
                    }
                    AudioChannelComboBoxEnabled = AudioChannelList.Count > 1;
                    break;
                case WM_PROFILE_INIT_BITRATE:
                {
                    // Marshal.PtrToStructure copies the IntRangeMessage that lParam points to into
                    // a managed value. wParam is not read.
                    IntRangeMessage range = (IntRangeMessage)Marshal.PtrToStructure(lParam, typeof(IntRangeMessage));
                    // The bounds go through their setters, which refuse negatives and notify on
                    // change. Current is written to the field, so the reported bitrate is not sent
                    // back under AMC_PROFILE_Bitrate.
                    MinBitrate = range.Min;
                    MaxBitrate = range.Max;
                    LimitedBitrate = range.Special;
                    _bitrate = range.Current;
                    OnPropertyChanged("Bitrate");
                    break;
                }

                //extra
                case WM_PROFILE_TARGET_SIZE_VALUE:
                    {
                        // Both parameters are plain numbers here: lParam is the minimum and wParam
                        // the current size. The minimum is set first so the TargetSize setter
                        // tests the new value against it. That setter sends the value back as
                        // AMC_PROFILE_TargetSizeValue when it changed, lies within bounds and
                        // editing is enabled.
                        MinTargetSize = (Int64)lParam;
                        TargetSize = (Int64)wParam;
                    }
                    break;
                case WM_PROFILE_CHECK_CONTROL:
                    {
                        // wParam is cast to ProfileControl, and lParam counts as checked for any
                        // non-zero value.
                        ProfileControl profileControl = (ProfileControl)(int)wParam;
                        Boolean bCheck = (int)lParam == 0 ? false : true;
                        CheckControl(profileControl, bCheck);
                    }
                    break;
                case WM_PROFILE_ENABLE_CONTROL:
                    {
                        // Same decoding as the check case. EnableControl only flips enabled flags
                        // and sends nothing to native code.
                        ProfileControl profileControl = (ProfileControl)(int)wParam;
                        Boolean bEnable = (int)lParam == 0 ? false : true;
                        EnableControl(profileControl, bEnable);
                    }
                    break;
                case WM_PROFILE_SHOW_CONTROL:
                    {
                        // Same decoding. ShowControl handles only four control ids.
                        ProfileControl profileControl = (ProfileControl)(int)wParam;
                        Boolean bShow = (int)lParam == 0 ? false : true;
                        ShowControl(profileControl, bShow);
                    }
                    break;
                case WM_PROFILE_INIT_ENCODER_QUALITY:
                    // This goes through the setter, so a changed quality is sent back as
                    // AMC_PROFILE_EncoderQuality.
                    EncoderQuality = (int)wParam;
                    break;
                case WM_PROFILE_INIT_WIDTH:
                    {
                        IntRangeMessage range = (IntRangeMessage)Marshal.PtrToStructure(lParam, typeof(IntRangeMessage));
                        MinWidth = range.Min;
                        MaxWidth = range.Max;
                        // As with bitrate, the bounds use setters and Current goes to the field,
                        // so the reported width is not echoed.
                        _width = range.Current;
                        OnPropertyChanged("Width");
                        break;
                    }
                case WM_PROFILE_INIT_HEIGHT:
                    {
                        IntRangeMessage range = (IntRangeMessage)Marshal.PtrToStructure(lParam, typeof(IntRangeMessage));
                        MinHeight = range.Min;
                        MaxHeight = range.Max;
                        // Current height goes to the field after the bounds, so it is not sent
                        // back as AMC_PROFILE_ResolutionHeight.
                        _height = range.Current;
                        OnPropertyChanged("Height");
                        break;
                    }
                case WM_PROFILE_TOOLTIP_CONTROL:
                    // If lParam is zero, Marshal.PtrToStringUni returns null and the tooltip
                    // becomes null.
                    ToolTipControl((ProfileControl)((int)wParam), Marshal.PtrToStringUni(lParam));
                    break;
                // Same list pattern for audio encoders.
                case WM_PROFILE_INIT_AUDIO_ENCODER:
                    if (wParam != IntPtr.Zero)
                    {
                        AudioEncoderList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _audioEncoderList.Add(entries[i]);
                            }
                        }
                    }
                    if (AudioEncoderList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectAudioEncoderIndex = (int)lParam;
                        OnPropertyChanged("SelectAudioEncoderIndex");
                    }
                    AudioEncoderComboBoxEnabled = AudioEncoderList.Count > 1;
                    break;
                // Same list pattern for WMA profiles.
                case WM_PROFILE_INIT_WMAPROFILE:
                    if (wParam != IntPtr.Zero)
                    {
                        WmaProfileList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _wmaProfileList.Add(entries[i]);
                            }
                        }
                    }
                    if (WmaProfileList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectWmaProfileIndex = (int)lParam;
                        OnPropertyChanged("SelectWmaProfileIndex");
                    }
                    WmaProfileComboBoxEnabled = WmaProfileList.Count > 1;
                    break;
                // Same list pattern for video formats.
                case WM_PROFILE_INIT_VIDEOFORMAT:
                    if (wParam != IntPtr.Zero)
                    {
                        VideoFormatList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _videoFormatList.Add(entries[i]);
                            }
                        }
                    }
                    if (VideoFormatList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectVideoFormatIndex = (int)lParam;
                        OnPropertyChanged("SelectVideoFormatIndex");
                    }
                    VideoFormatComboBoxEnabled = VideoFormatList.Count > 1;
                    break;
                // Same list pattern for constant bitrates. The index field is set directly, so
                // AMC_PROFILE_ConstantBitrate is not echoed.
                case WM_PROFILE_INIT_CONSTANT_BITRATE:
                    if (wParam != IntPtr.Zero)
                    {
                        ConstantBitrateList.Clear();
                        String[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            for (int i = 0; i < entries.Length; ++i)
                            {
                                _constantBitrateList.Add(entries[i]);
                            }
                        }
                    }
                    if (ConstantBitrateList.Count > 0 && (int)lParam >= 0)
                    {
                        _selectConstantBitrateIndex = (int)lParam;
                        OnPropertyChanged("SelectConstantBitrateIndex");
                    }
                    ConstantBitrateComboBoxEnabled = ConstantBitrateList.Count > 1;
                    break;
                case WM_PROFILE_USER_CHANGED:
                break;
            }
        }
        /// <summary>
        /// Only the smart encoding combo box has a tooltip property. Every other control id is
        /// ignored.
        /// </summary>
        public void ToolTipControl(ProfileControl profileControl, String ToolTip)
        {
            switch (profileControl)
            {
                case ProfileControl.SmartEncodingComboBox:
                    SmartEncodingComboBoxToolTip = ToolTip;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Applies a checked state reported by native code by writing backing fields directly, so
        /// no Checked setter runs and nothing is sent back. For the paired options (target size
        /// with video quality, standard size with user-defined size) both fields are written as
        /// opposites. Ids without a case are ignored.
        /// </summary>
        public void CheckControl(ProfileControl profileControl, Boolean bCheck)
        {
            switch (profileControl)
            {
                case ProfileControl.MotionDeinterlaceBtn:
                    _motionDeinterlaceChecked = bCheck;
                    OnPropertyChanged("MotionDeinterlaceChecked");
                    break;
                case ProfileControl.MotionBtn:
                    _motionAdaptiveChecked = bCheck;
                    OnPropertyChanged("MotionAdaptiveChecked");
                    break;
                case ProfileControl.AudioStereoBtn:
                    _stereoChecked = bCheck;
                    OnPropertyChanged("StereoChecked");
                    break;
                case ProfileControl.AudioSurroundBtn:
                    _surroundChecked = bCheck;
                    OnPropertyChanged("SurroundChecked");
                    break;
                // Both fields of the pair change, so the target-size and video-quality options end
                // up opposite.
                case ProfileControl.TargetSizeBtn:
                    _taregtSizeChecked = bCheck;
                    _videoQualityChecked = !bCheck;
                    OnPropertyChanged("TaregtSizeChecked");
                    break;
                case ProfileControl.VideoQualityBtn:
                    _videoQualityChecked = bCheck;
                    _taregtSizeChecked = !bCheck;
                    OnPropertyChanged("VideoQualityChecked");
                    break;
                // Here the two size fields are set as opposites, although their setters leave each
                // other alone.
                case ProfileControl.SizeStandardBtn:
                    _sizeStandardChecked = bCheck;
                    _sizeUserDefinedChecked = !bCheck;
                    OnPropertyChanged("SizeStandardChecked");
                    break;
                case ProfileControl.SizeUserDefinedBtn:
                    _sizeUserDefinedChecked = bCheck;
                    _sizeStandardChecked = !bCheck;
                    OnPropertyChanged("SizeUserDefinedChecked");
                    break;
                // Sets only the smart encoding standard field. It has no partner option.
                case ProfileControl.SmartEncodingStandardBtn:
                    _smartEncodingStandardChecked = bCheck;
                    OnPropertyChanged("SmartEncodingStandardChecked");
                    break;
                // Constant and variable bitrate are set one at a time. Neither case writes the
                // other field.
                case ProfileControl.ConstantBitrateBtn:
                    _constantBitrateChecked = bCheck;
                    OnPropertyChanged("ConstantBitrateChecked");
                    break;
                case ProfileControl.VariableBitrateBtn:
                    _variableBitrateChecked = bCheck;
                    OnPropertyChanged("VariableBitrateChecked");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps a ProfileControl to its enabled flag through the public setters, which notify only
        /// on change and never call native code. Ids without a case are ignored.
        /// </summary>
        public void EnableControl(ProfileControl profileControl, Boolean bEnable)
        {
            switch (profileControl)
            {
                case ProfileControl.DeleteProfileBtn:
                    DeleteProfileEnable = bEnable;
                    break;
                case ProfileControl.SaveAsProfileBtn:
                    SaveAsProfileEnable = bEnable;
                    break;
                case ProfileControl.MotionBtn:
                    MotionAdaptiveEnabled = bEnable;
                    break;
                case ProfileControl.MotionDeinterlaceBtn:
                    MontionDeinterlaceEnabled = bEnable;
                    break;
                case ProfileControl.TargetSizeBtn:
                    TargetSizeEnabled = bEnable;
                    break;
                case ProfileControl.VideoQualityBtn:
                    VideoQualityEnabled = bEnable;
                    break;
                case ProfileControl.TargetSizeEdit:
                    TargetSizeEditEnabled = bEnable;
                    break;
                // The id is spelled ProfileControl.BitrateEidt and is used as it stands.
                case ProfileControl.BitrateEidt:
                    BitrateEditEnabled = bEnable;
                    break;
                case ProfileControl.AudioStereoBtn:
                    StereoEnabled = bEnable;
                    break;
                case ProfileControl.AudioSurroundBtn:
                    SurroundEnabled = bEnable;
                    break;
                case ProfileControl.WidthEdit:
                    WidthEditEnabled = bEnable;
                    break;
                case ProfileControl.HeightEdit:
                    HeightEditEnabled = bEnable;
                    break;
                case ProfileControl.SizeStandardBtn:
                    SizeStandardEnabled = bEnable;
                    break;
                case ProfileControl.SizeUserDefinedBtn:
                    SizeUserDefinedEnabled = bEnable;
                    break;
                case ProfileControl.SmartEncodingStandardBtn:
                    SmartEncodingStandardEnabled = bEnable;
                    break;
                case ProfileControl.VideoEncoderBtn:
                    ConfigVideoEncoderEnabled = bEnable;
                    break;
                case ProfileControl.AudioEncoderBtn:
                    ConfigAudioEncoderEnabled = bEnable;
                    break;

                // Combo-box ids after this point do not always share a name with their property.
                // ResolutionComboBox maps to SizeComboBoxEnabled, EncodingMethodComboBox to
                // EncodingModeComboBoxEnabled, AudioFormatComboBox to AudioTypeComboBoxEnabled,
                // and BitsPerSampleComboBox to AudioBPSComboBoxEnabled. An enable message here can
                // override the two-or-more-entries rule that HandleMessage applies after filling a
                // list.
                case ProfileControl.ProfileComboBox:
                    ProfileComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.VideoModeComboBox:
                    VideoModeComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.AspectRatioComboBox:
                    AspectRatioComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.FrameRateComboBox:
                    FrameRateComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.AudioEncoderComboBox:
                    AudioEncoderComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.BitsPerSampleComboBox:
                    AudioBPSComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.FrequencyComboBox:
                    AudioFreqComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.ChannelsComboBox:
                    AudioChannelComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.SampleFormatComboBox:
                    SampleFormatComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.MediaTypeComboBox:
                    MediaTypeComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.EncodingMethodComboBox:
                    EncodingModeComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.VideoFormatComboBox:
                    VideoFormatComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.AudioFormatComboBox:
                    AudioTypeComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.SmartEncodingComboBox:
                    SmartEncodingComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.NDAudioFormatComboBox:
                    NDAudioTypeComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.ResolutionComboBox:
                    SizeComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.QualityComboBox:
                    QualityComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.EncoderQualityEdit:
                    EncoderQualityEnabled = bEnable;
                    break;
                case ProfileControl.WMAProfileComboBox:
                    WmaProfileComboBoxEnabled = bEnable;
                    break;
                case ProfileControl.ConstantBitrateComboBox:
                    ConstantBitrateComboBoxEnabled = bEnable;
                    break;
            }
        }
        /// <summary>
        /// Only four control ids have a visibility flag. WidthEdit and HeightEdit share
        /// WidthHeightEditShowed, so the later message decides for both boxes. Other ids are
        /// ignored.
        /// </summary>
        public void ShowControl(ProfileControl profileControl, Boolean bShow)
        {
            switch (profileControl)
            {
                case ProfileControl.WidthEdit:
                    WidthHeightEditShowed = bShow;
                    break;
                case ProfileControl.HeightEdit:
                    WidthHeightEditShowed = bShow;
                    break;
                case ProfileControl.SmartEncodingStandardBtn:
                    SmartEncodingStandardShowed = bShow;
                    break;
                case ProfileControl.ResolutionComboBox:
                    SizeComboBoxShowed = bShow;
                    break;
            }
        }
        #endregion
    }
}
