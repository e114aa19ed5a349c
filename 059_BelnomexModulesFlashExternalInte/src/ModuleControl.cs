using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Belnomex.Modules.Flash.ExternalInterface.Model;


#region Delegates

namespace Belnomex.Modules.Flash.ExternalInterface
{
    //
    // Summary:
    //     The method that will handle the Belnomex.Modules.Flash.ExternalInterface.ModuleControl
    //     'Load Image' event
    //
    // Parameters:
    //   url:
    //     The url of the image.
    //
    //   newUrl:
    //     The new url of the image in the local system if success
    //
    public delegate void ModuleLoadImageCallbackHandler(string url, string newUrl);

    //
    // Summary:
    //     The method that will handle the Belnomex.Modules.Flash.ExternalInterface.ModuleControl
    //     'Load Image' event
    //
    // Parameters:
    //   url:
    //     The url of the image.
    //
    //   errorMessage:
    //     The error message.
    public delegate void ModuleLoadImageErrorHandler(string url, string errorMessage);
}

#endregion

namespace Belnomex.Modules.Flash.ExternalInterface
{
    public partial class ModuleControl : UserControl
    {
        #region Constructor

        public ModuleControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Call

        /// <summary>
        /// This lock is private, so code outside the control cannot take it and hold up Call.
        /// </summary>
        private readonly object syncObject = new object();

        /// <summary>
        /// Calls a function on the SWF.
        /// </summary>
        /// <param name="functionName">The name of the function to call.</param>
        /// <param name="arguments">The parameters to pass to the function.</param>
        /// <returns>The module's answer, decoded; null when the call is dropped or fails.</returns>
        private object Call(string functionName, params object[] arguments)
        {
            // Arguments are only null when a caller passes null explicitly. Call("x") gives an
            // empty array and logs a count of 0.
            Trace.TraceInformation("ModuleControl Call(" + (functionName ?? "null") + ") argumentcount:" + (arguments == null ? "null args" : arguments.Count().ToString(CultureInfo.InvariantCulture)));
            // The guards run in this order: not loaded, then being disposed. Either one drops the
            // command with only a trace warning. Nothing is queued or raised to the host.
            if (_loaded == false)
            {
                Trace.TraceWarning("Cannot call function '" + functionName + "'; the module not loaded (anymore).");
                return null;
            }
            if (_toDispose)
            {
                Trace.TraceWarning("Cannot call function '" + functionName + "'; the module is being disposed.");
                return null;
            }
            try
            {
                // The call is encoded before the lock is taken.
                string request = ExternalInterfaceSerializer.EncodeInvoke(functionName, arguments);
                lock (syncObject)
                {
                    return ExternalInterfaceSerializer.DecodeResult(_flashPlayer.CallFunction(request));
                }
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                OnModuleControlError(string.Format(CultureInfo.InvariantCulture, Resources.ModuleControlErrorMessageFormatForCall, functionName), comException.Message);
                return null;
            }
        }
        #endregion

        #region Auto Start

        private void AutoStart()
        {
            // The player starts once, when automatic start is on and the launcher, module and
            // gateway are all set.
            if (!_startAutomatically || _flashPlayer != null || string.IsNullOrEmpty(_launcherPath) || string.IsNullOrEmpty(_modulePath) || string.IsNullOrEmpty(_gatewayUrl))
            {
                return;
            }
            // The settings reach the launcher as name=value pairs; empty ones are left out.
            FlashVars = string.Join("&", new[]
            {
                new[] { "modulePath", _modulePath }, new[] { "gatewayUrl", _gatewayUrl }, new[] { "flags", _flags },
                new[] { "productId", _productId }, new[] { "themeUrl", _themeUrl }, new[] { "mode", _mode },
                new[] { "country", Country }, new[] { "appMode", AppMode }, new[] { "culture", Culture }
            }.Where(pair => !string.IsNullOrEmpty(pair[1])).Select(pair => pair[0] + "=" + Uri.EscapeDataString(pair[1])));
            _flashPlayer = new FlashPlayer { Dock = DockStyle.Fill, BackColor = _backgroundColor, FlashVars = FlashVars };
            _flashPlayer.FlashCall += FlashPlayer_FlashCall;
            Controls.Add(_flashPlayer);
            _flashPlayer.LoadMovie(0, _launcherPath);
            _loaded = true;
        }

        #endregion

        #region Disposal

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void DisposeModule()
        {
        }
        #endregion

        #region State

        private FlashPlayer _flashPlayer;
        /// <summary>
        /// Call checks this flag after _loaded. While it is set, every outbound command is dropped.
        /// </summary>
        private bool _toDispose;
        /// <summary>
        /// Outbound commands go out only while this is true. While it is false, Call returns null
        /// without contacting the module.
        /// </summary>
        private bool _loaded;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private int _inCall;
        private string _launcherPath;
        private string _modulePath;
        private string _gatewayUrl;
        private string _flags;
        private string _productId;
        private string _themeUrl;
        private string _mode;
        /// <summary>
        /// White is used until the host sets a color, and it shows while the module is loading or
        /// resizing.
        /// </summary>
        private Color _backgroundColor = Color.White;
        /// <summary>
        /// This initializer must match DefaultValue(true) on StartAutomatically. The designer
        /// leaves a property out of generated code when it equals DefaultValue, so a mismatch would
        /// silently change forms on reload.
        /// </summary>
        private bool _startAutomatically = true;
        #endregion

        #region External Properties

        [Category("Belnomex Modules"), DisplayName("Launcher swf Path"), Description("The path to the Launcher.swf file as found in the ECommerceBridge\\Modules directory")]
        public string LauncherPath
        {
            get
            {
                return _launcherPath;
            }
            set
            {
                _launcherPath = value;
                // Only LauncherPath, ModulePath, GatewayUrl and StartAutomatically go through
                // AutoStart. The remaining settings are only stored.
                AutoStart();
            }
        }

        [Category("Belnomex Modules"), DisplayName("Module swf Path"), Description("The path to the module .swf file (e.g. PhotobookModule.swf) as found in the ECommerceBridge\\Modules directory")]
        public string ModulePath
        {
            get
            {
                return _modulePath;
            }
            set
            {
                _modulePath = value;
                // Each of these setters calls AutoStart, so the setting order in designer code
                // matters once all values are present.
                AutoStart();
            }
        }
        [Category("Belnomex Modules"), DisplayName("Gateway URL"), Description("The URL to Gateway.aspx, e.g. http://localhost/ECommerceBridge/Gateway.aspx")]
        public string GatewayUrl
        {
            get
            {
                return _gatewayUrl;
            }
            set
            {
                _gatewayUrl = value;
                AutoStart();
            }
        }
        [Category("Belnomex Modules"), DisplayName("Flags"), Description("")]
        public string Flags
        {
            get
            {
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }
        [Category("Belnomex Modules"), DisplayName("Product Id"), Description("To skip the product selection step, enter a valid product ID")]
        public string ProductId
        {
            get
            {
                return _productId;
            }
            set
            {
                _productId = value;
            }
        }
        [Category("Belnomex Modules"), DisplayName("Theme Url"), Description("To skip the theme selection step, enter a valid theme URL; ProductId must also be set")]
        public string ThemeUrl
        {
            get
            {
                return _themeUrl;
            }
            set
            {
                _themeUrl = value;
            }
        }
        [Category("Belnomex Modules"), DisplayName("Theme Mode"), Description("When ThemeUrl and ProductId are set, defines the startup mode (simple or full)")]
        public string Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }
        public string Country { get; set; }
        public string AppMode { get; set; }

        [Category("Belnomex Modules"), DisplayName("Background Color"), Description("The color of the module background (will be hidden by CSS, though visible when resizing and loading)")]
        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
            }
        }
        [Category("Belnomex Modules"), DisplayName("Start Automatically"), Description("Whether the Flash module should start at launch if all values are set"), DefaultValue((true))]
        public bool StartAutomatically
        {
            get
            {
                return _startAutomatically;
            }
            set
            {
                _startAutomatically = value;
                // Changing this flag goes through AutoStart like the path settings.
                AutoStart();
            }
        }
        public string Culture { get; set; }

        public string FlashVars { get; private set; }

        #endregion

        #region ModuleEventKind

        #region ModuleInit

        /// <summary>
        /// Gets raised when a 'Init' is called in the module
        /// </summary>
        [Category("Belnomex Modules"), Description("Attempt to get initial parameters. Return true if handled.")]
        public event EventHandler<ModuleInitEventArgs> ModuleInit;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'init' message
        /// </summary>
        /// <param name="uid">The unique identifier.</param>
        /// <returns>Whether the module supports the 'Init' message, if so we'll wait for a response, otherwise we initialize anyway.</returns>
        protected bool OnModuleInit(string uid)
        {
            if (ModuleInit != null)
            {
                // The subscriber sets Handled to claim the request. It can answer later through
                // the callback, which sends initCallback back with the same uid so the module can
                // pair reply and request.
                ModuleInitEventArgs e = ModuleInitEventArgs.Create(uid, this.ModuleInitCallback);
                ModuleInit(this, e);
                // False, or no subscriber, means the module goes on initializing without waiting
                // for the reply.
                return e.Handled;
            }
            return false;
        }

        /// <summary>
        /// Handler for when the module send its init callback request
        /// </summary>
        /// <param name="uid">The unique identifier.</param>
        /// <param name="initialParameters">The initial parameters.</param>
        private void ModuleInitCallback(string uid, InitialParameters initialParameters)
        {
            // The parameters travel as a single JSON string, not as separate arguments.
            Call("initCallback", new object[] { uid, JsonConvert.SerializeObject(initialParameters) });
        }

        #endregion

        #region GetPhotoNodes

        /// <summary>
        /// Gets raised when a 'GetPhotoNodes' is called in the module, to retrieve all albums or directories
        /// </summary>
        [Category("Belnomex Modules"), Description("Attempt to override the getPhotoNodes service. Return true if handled.")]
        public event EventHandler<ModuleGetPhotoNodesEventArgs> ModuleGetPhotoNodes;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'GetPhotoNodes' message
        /// </summary>
        /// <param name="uid">The unique identifier.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is module get photo nodes handled] [the specified uid]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleGetPhotoNodes(string uid, string parentId)
        {
            if (ModuleGetPhotoNodes != null)
            {
                // The uid and parentId go to the subscriber, which must echo the uid in its reply
                // so the module can match it to the pending request.
                ModuleGetPhotoNodesEventArgs e = ModuleGetPhotoNodesEventArgs.Create(uid, parentId, this.ModuleGetPhotoNodesCallback);
                ModuleGetPhotoNodes(this, e);
                // Unhandled requests fall back to the module's own getPhotoNodes service.
                return e.Handled;
            }
            return false;
        }

        /// <summary>
        /// Callback from the Module containing all directories
        /// </summary>
        /// <param name="uid">The unique identifier.</param>
        /// <param name="nodes">The nodes.</param>
        private void ModuleGetPhotoNodesCallback(string uid, IPhotoNode[] nodes)
        {
            // The nodes go back as one JSON string with the same uid as the request. Newtonsoft
            // writes each node by its runtime type, not by the interface.
            Call("getPhotoNodesCallback", new object[] { uid, JsonConvert.SerializeObject(nodes) });
        }

        #endregion

        #region GetPhotoItems

        /// <summary>
        /// Gets raised when a 'GetPhotoItems' is called in the module, to retrieve all photos for specified album or directory
        /// </summary>
        [Category("Belnomex Modules"), Description("Attempt to override the getPhotoItems service. Return true if handled.")]
        public event EventHandler<ModuleGetPhotoItemsEventArgs> ModuleGetPhotoItems;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'GetPhotoItems' message
        /// </summary>
        /// <param name="uid">The unique identifier.</param>
        /// <param name="fileNamesData">An array of filenames in JSON format.</param>
        /// <returns>
        ///   <c>true</c> if [is module get photo items handled] [the specified uid]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleGetPhotoItems(string uid, string fileNamesData)
        {
            if (ModuleGetPhotoItems != null)
            {
                // fileNamesData is a JSON array of strings. It is only parsed when a subscriber
                // exists, so malformed JSON throws only in that case.
                string[] fileNames = JsonConvert.DeserializeObject<string[]>(fileNamesData);
                ModuleGetPhotoItemsEventArgs e = ModuleGetPhotoItemsEventArgs.Create(uid, fileNames, this.ModuleGetPhotoItemsCallback);
                ModuleGetPhotoItems(this, e);
                // Handled decides here too. Compare the button events below, which count as
                // handled as soon as any subscriber is attached.
                return e.Handled;
            }
            return false;
        }

        /// <summary>
        /// Callback from the Module containing an album or directory content
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="photos">The photos.</param>
        private void ModuleGetPhotoItemsCallback(string uid, Photo[] photos)
        {
            // The photos are returned as one JSON string, paired with the request uid.
            Call("getPhotoItemsCallback", new object[] { uid, JsonConvert.SerializeObject(photos) });
        }
        #endregion

        #region AddPhotosToSelection

        /// <summary>
        /// Gets raised when the user requests that new photos be added to the photo selection
        /// </summary>
        [Category("Belnomex Modules"), Description("When the 'add photos to selection' button is clicked. Return true if handled.")]
        public event EventHandler<ModuleAddPhotosToSelectionEventArgs> ModuleAddPhotosToSelection;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'AddPhotosToSelection' message
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is module add photos to selection handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleAddPhotosToSelection()
        {
            if (ModuleAddPhotosToSelection != null)
            {
                // The subscriber cannot decline. Attaching any handler makes this request count as
                // handled.
                ModuleAddPhotosToSelection(this, ModuleAddPhotosToSelectionEventArgs.Create());
                return true;
            }
            return false;
        }
        #endregion

        #region UploadPhotos

        /// <summary>
        /// Gets raised when the user requests that photos be uploaded
        /// </summary>
        [Category("Belnomex Modules"), Description("When the 'upload photos' button is clicked. Return true if handled or to prevent redirection.")]
        public event EventHandler<ModuleUploadPhotosEventArgs> ModuleUploadPhotos;

        /// <summary>
        /// Determines whether module supports and has a handler for the 'UploadPhotos' message
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is module upload photos handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleUploadPhotos()
        {
            if (ModuleUploadPhotos != null)
            {
                // Returning true also keeps the module from redirecting, as the event description
                // states.
                ModuleUploadPhotos(this, ModuleUploadPhotosEventArgs.Create());
                return true;
            }
            return false;
        }
        #endregion

        #region SelectPhotos

        /// <summary>
        /// Gets raised when the user requests that the module to select photos, to let the launcher display the photos to be part of the selection
        /// </summary>
        [Category("Belnomex Modules"), Description("When the 'select photos' button is clicked. Return true if handled.")]
        public event EventHandler<ModuleSelectPhotosEventArgs> ModuleSelectPhotos;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'SelectPhotos' message
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is module display photo selection handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleSelectPhotos()
        {
            if (ModuleSelectPhotos != null)
            {
                ModuleSelectPhotos(this, ModuleSelectPhotosEventArgs.Create());
                return true;
            }
            return false;
        }
        #endregion

        #region EditPhoto

        /// <summary>
        /// Gets raised when the user requests editing settings for a specific photo
        /// </summary>
        [Category("Belnomex Modules"), Description("When the 'Edit Photo' button is clicked. Return true if handled.")]
        public event EventHandler<ModuleEditPhotoEventArgs> ModuleEditPhoto;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'EditPhoto' message
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="toolId">The tool identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is module edit photo handled] [the specified filename]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleEditPhoto(string filename, string toolId)
        {
            if (ModuleEditPhoto != null)
            {
                // The filename identifies the photo. toolId is passed on as received.
                ModuleEditPhoto(this, ModuleEditPhotoEventArgs.Create(filename, toolId));
                return true;
            }
            return false;
        }

        #endregion

        #region Save

        /// <summary>
        /// Gets raised when the user requests that the project be saved (locally)
        /// </summary>
        [Category("Belnomex Modules"), Description("When the 'save' button is clicked. Return true if handled.")]
        public event EventHandler<ModuleSaveEventArgs> ModuleSave;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'Save' message
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is module save handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleSave()
        {
            if (ModuleSave != null)
            {
                ModuleSave(this, ModuleSaveEventArgs.Create());
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets raised when the user is done with the save, either saving to server or to local directory
        /// </summary>
        [Category("Belnomex Modules"), Description("When the save workflow is completed. Return true if handled.")]
        public event EventHandler<ModuleSaveCompleteEventArgs> ModuleSaveComplete;

        /// <summary>
        /// Determines whether this module supports and has a handler for the 'SaveComplete' message
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is module save complete handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleSaveComplete()
        {
            if (ModuleSaveComplete != null)
            {
                ModuleSaveComplete(this, ModuleSaveCompleteEventArgs.Create());
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets raised when the creation of the save document is complete
        /// </summary>
        [Category("Belnomex Modules"), Description("When the creation of the local save file is complete. Return true if handled.")]
        public event EventHandler<ModuleCreateLocalSaveDocumentCompleteEventArgs> ModuleCreateLocalSaveDocumentComplete;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'CreateLocalSaveDocumentComplete' message
        /// </summary>
        /// <param name="xml">The XML describing the save.</param>
        /// <param name="thumbnail">The thumbnail.</param>
        /// <returns>
        ///   <c>true</c> if [is module create local save document complete handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnCreateLocalSaveDocumentComplete(string xml, byte[] thumbnail)
        {
            if (ModuleCreateLocalSaveDocumentComplete != null)
            {
                // The XML and the thumbnail bytes go to the subscriber exactly as the module sent
                // them.
                ModuleCreateLocalSaveDocumentComplete(this, ModuleCreateLocalSaveDocumentCompleteEventArgs.Create(xml, thumbnail));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets raised when the creation of the recovery document is complete
        /// </summary>
        [Category("Belnomex Modules"), Description("When the creation of the local recovery file is complete. Return true if handled.")]
        public event EventHandler<ModuleCreateLocalRecoveryDocumentCompleteEventArgs> ModuleCreateLocalRecoveryDocumentComplete;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'CreateLocalRecoveryDocumentComplete' message
        /// </summary>
        /// <param name="xml">The XML describing the recovery document.</param>
        /// <returns>
        ///   <c>true</c> if [is module create local recovery document complete handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnCreateLocalRecoveryDocumentComplete(string xml)
        {
            if (ModuleCreateLocalRecoveryDocumentComplete != null)
            {
                // Only XML comes back for recovery. There is no thumbnail, unlike the local save.
                ModuleCreateLocalRecoveryDocumentComplete(this, ModuleCreateLocalRecoveryDocumentCompleteEventArgs.Create(xml));
                return true;
            }
            return false;
        }
        #endregion

        #region LoadImage

        /// <summary>
        /// Gets raised an image with a specific url is loaded
        /// </summary>
        [Category("Belnomex Modules"), Description("When an image with a url starting with {external} is loaded.")]
        public event EventHandler<ModuleLoadImageEventArgs> ModuleLoadImage;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'LoadImage' message
        /// </summary>
        /// <param name="url">The url of the image.</param>
        /// <returns>
        ///   <c>true</c> if [is module load image handled] [the specified url]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleLoadImage(string url)
        {
            if (ModuleLoadImage != null)
            {
                // The subscriber answers through one of these two callbacks, passing the same url.
                // They go back to the module as loadImageComplete or loadImageError.
                ModuleLoadImage(this, ModuleLoadImageEventArgs.Create(url, this.LoadImageComplete, this.LoadImageError));
                return true;
            }
            return false;
        }
        #endregion

        #region AddToCartComplete

        /// <summary>
        /// Gets raised when the project has been added to the cart
        /// </summary>
        [Category("Belnomex Modules"), Description("When the add to cart workflow is completed. Return true if handled or to prevent redirection.")]
        public event EventHandler<ModuleAddToCartCompleteEventArgs> ModuleAddToCartComplete;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'AddToCartComplete' message
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>
        ///   <c>true</c> if [is module add to cart complete handled] [the specified result]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleAddToCartComplete(string result)
        {
            if (ModuleAddToCartComplete != null)
            {
                // The result string is passed on unparsed. Returning true keeps the module from
                // redirecting after the cart workflow.
                ModuleAddToCartComplete(this, ModuleAddToCartCompleteEventArgs.Create(result));
                return true;
            }
            return false;
        }
        #endregion

        #region CloseComplete

        /// <summary>
        /// Gets raised when the user has completed the close of the module
        /// </summary>
        [Category("Belnomex Modules"), Description("When the close workflow is completed. Return true if handled or to prevent redirection.")]
        public event EventHandler<ModuleCloseCompleteEventArgs> ModuleCloseComplete;
        /// <summary>
        /// Determines whether the module supports and has a handler for the 'CloseComplete' message
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is module close complete handled]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleCloseComplete()
        {
            if (ModuleCloseComplete != null)
            {
                // Returning true keeps the module from redirecting after closing.
                ModuleCloseComplete(this, ModuleCloseCompleteEventArgs.Create());
                return true;
            }
            return false;
        }
        #endregion

        #region TrackEvent

        /// <summary>
        /// Gets raised when the module informs of an event (tracking and analytics)
        /// </summary>
        [Category("Belnomex Modules"), Description("When the Module informs of an event (tracking and analytics)")]
        public event EventHandler<ModuleTrackEventEventArgs> ModuleTrackEvent;

        /// <summary>
        /// Raises the 'TrackEvent' event when a handler is attached
        /// </summary>
        /// <param name="moduleName">The module name.</param>
        /// <param name="action">The action.</param>
        /// <param name="optionalLabel">The optional label.</param>
        /// <param name="optionalValue">The optional value.</param>
        /// <param name="priority">The priority.</param>
        protected void OnModuleTrackEvent(string moduleName, string action, string optionalLabel, double? optionalValue, double? priority)
        {
            if (ModuleTrackEvent != null)
            {
                // This event gives no answer to the module. Subscribers only observe it.
                ModuleTrackEvent(this, ModuleTrackEventEventArgs.Create(moduleName, action, optionalLabel, optionalValue, priority));
            }
        }

        #endregion

        #region TrackPageView

        /// <summary>
        /// Gets raised when the module informs of a pageview (tracking and analytics)
        /// </summary>
        [Category("Belnomex Modules"), Description("When the Module informs of a pageview (tracking and analytics)")]
        public event EventHandler<ModuleTrackPageViewEventArgs> ModuleTrackPageView;

        /// <summary>
        /// Raises the 'TrackPageView' event when a handler is attached
        /// </summary>
        /// <param name="moduleName">The module name.</param>
        /// <param name="pageName">The page name.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="themeUrl">The theme URL.</param>
        protected void OnModuleTrackPageView(string moduleName, string pageName, string productId, string themeUrl)
        {
            if (ModuleTrackPageView != null)
            {
                // This is observe-only, like TrackEvent. The product and theme may be null when
                // none is chosen yet.
                ModuleTrackPageView(this, ModuleTrackPageViewEventArgs.Create(moduleName, pageName, productId, themeUrl));
            }
        }

        #endregion

        #region Error

        /// <summary>
        /// Gets raised when the module throws an error
        /// </summary>
        [Category("Belnomex Modules"), Description("When the Module throws an error")]
        public event EventHandler<ModuleErrorEventArgs> ModuleError;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'Error' message
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="details">The details.</param>
        /// <returns>
        ///   <c>true</c> if [is module error handled] [the specified message]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleError(string message, string details)
        {
            if (ModuleError != null)
            {
                // Attaching a handler is enough to count the error as handled. The module is told
                // so through the return value.
                ModuleError(this, ModuleErrorEventArgs.Create(message, details));
                return true;
            }
            return false;
        }
        #endregion

        #region Connectivity

        /// <summary>
        /// Gets raised when the connectivity status has changed.
        /// </summary>
        [Category("Belnomex Modules"), Description("When the report a change in the connectivity status")]
        public event EventHandler<ModuleConnectivityStatusChangeEventArgs> ModuleConnectivityStatusChange;

        /// <summary>
        /// Determines whether the module supports and has a handler for the 'ConnectivityStatusChange' message
        /// </summary>
        /// <param name="status">The status. 'Offline' or 'Online'.</param>
        /// <param name="message">The message; optional.</param>
        /// <param name="details">The details; optional.</param>
        /// <returns>
        ///   <c>true</c> if [is module connectivity status change handled] [the specified status]; otherwise, <c>false</c>.
        /// </returns>
        protected bool OnModuleConnectivityStatusChange(string status, string message, string details)
        {
            if (ModuleConnectivityStatusChange != null)
            {
                // Create can yield null. The status then goes out through ModuleControlError and
                // the call counts as unhandled, so no subscriber sees it.
                ModuleConnectivityStatusChangeEventArgs e = ModuleConnectivityStatusChangeEventArgs.Create(status, message, details);
                if (e != null)
                {
                    ModuleConnectivityStatusChange(this, e);
                    return true;
                }
                // No details are attached. Only the offending status is formatted into the
                // message.
                OnModuleControlError(string.Format(CultureInfo.InvariantCulture, Resources.ModuleControlErrorMessageFormatForOnModuleConnectivityStatusChange, status), null);
            }
            return false;
        }
        #endregion

        #region ModuleControlError

        /// <summary>
        /// Gets raised when the ModuleControl receives an erroneous message
        /// </summary>
        [Category("Belnomex Modules"), Description("When the ModuleControl receives an erroneous message")]
        public event EventHandler<ModuleControlErrorEventArgs> ModuleControlError;

        /// <summary>
        /// Called when the ModuleControl receives an erroneous message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="details">The details.</param>
        protected void OnModuleControlError(string message, string details)
        {
            if (ModuleControlError != null)
            {
                // Without a subscriber the error is lost. This covers failed calls, rejected
                // connectivity statuses and unknown inbound functions.
                ModuleControlError(this, ModuleControlErrorEventArgs.Create(message, details));
            }
        }
        #endregion
        #endregion

        #region Outbound calls to external interface commands from .NET user

        /// <summary>
        /// Message for the launcher to show a message
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="buttonLabel">The label of the button in the modal message.</param>
        public void ShowMessage(string message, string buttonLabel)
        {
            Call("showMessage", new object[] { message, buttonLabel });
        }

        /// <summary>
        /// Message for the launcher to lock the module with a default message
        /// </summary>
        public void LockModule()
        {
            // With no argument the launcher shows its own default lock message.
            Call("lockModule");
        }

        /// <summary>
        /// Message for the launcher to lock the module with the given message
        /// </summary>
        public void LockModule(string message)
        {
            // The message is wrapped so the launcher receives exactly one argument.
            Call("lockModule", new object[]{message});
        }

        /// <summary>
        /// Message for the launcher to unlock the module
        /// </summary>
        public void UnlockModule()
        {
            Call("unlockModule");
        }
        /// <summary>
        /// Message for the launcher to add photos to the photo selection
        /// </summary>
        /// <param name="photos">The photos.</param>
        public void AddPhotosToSelection(Photo[] photos)
        {
            // All photos go as one JSON string argument, not one argument per photo.
            Call("addPhotosToSelection", new object[] { JsonConvert.SerializeObject(photos) });
        }

        /// <summary>
        /// Message for the launcher telling it it should refresh its album structures
        /// </summary>
        public void ReloadAlbums()
        {
            Call("reloadAlbums");
        }

        /// <summary>
        /// Message for the module that updates a photo entry's properties
        /// </summary>
        /// <param name="photo">The updated photo item. The filename acts as the unique identifier.</param>
        public void UpdatePhoto(Photo photo)
        {
            // Passing null as previousFilename gives the module the same two arguments in both
            // overloads. Null means the photo keeps its filename, which is its identifier.
            Call("updatePhoto", new object[] { JsonConvert.SerializeObject(photo), null });
        }

        /// <summary>
        /// Message for the module that updates a photo entry's properties
        /// </summary>
        /// <param name="photo">The updated photo item. The filename acts as the unique identifier.</param>
        /// <param name="previousFilename">The previous filename.</param>
        public void UpdatePhoto(Photo photo, string previousFilename)
        {
            // previousFilename names the entry to update when the filename itself changed, because
            // the module identifies photos by filename.
            Call("updatePhoto", new object[] { JsonConvert.SerializeObject(photo), previousFilename });
        }

        /// <summary>
        /// Message for the Module that removes a photo from the Album
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void RemovePhoto(string filename)
        {
            // The filename is the identifier the module uses to find the photo.
            Call("removePhoto", new object[] { filename });
        }

        /// <summary>
        /// Message for the Module to create a local save
        /// </summary>
        public void CreateLocalSaveDocument()
        {
            Call("createLocalSaveDocument");
        }

        /// <summary>
        /// Message for the Module to create a local recovery document (ongoing project)
        /// </summary>
        public void CreateLocalRecoveryDocument()
        {
            Call("createLocalRecoveryDocument");
        }

        /// <summary>
        /// Message that returns the list of photo filenames composing the current photo selection
        /// </summary>
        /// <returns>List of filenames in photo selection</returns>
        public string[] GetPhotoSelectionFilenames()
        {
            ArrayList result = (ArrayList)Call("getPhotoSelectionFilenames");
            if (result == null)
            {
                return null;
            }
            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// Message that returns the list of photo filenames for the root album
        /// </summary>
        /// <returns>List of filenames in the root album</returns>
        public string[] GetRootAlbumPhotoFilenames()
        {
            ArrayList result = (ArrayList)Call("getRootAlbumPhotoFilenames");
            if (result == null)
            {
                return null;
            }
            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// Message for the module that the image load is complete
        /// </summary>
        /// <param name="url">The url of the image.</param>
        /// <param name="newUrl">The new url of the image in the local system if success.</param>
        public void LoadImageComplete(string url, string newUrl)
        {
            // This is public so the host can also reply outside the event. It is the same reply
            // the callback in ModuleLoadImageEventArgs sends.
            Call("loadImageComplete", new object[] { url, newUrl });
        }

        /// <summary>
        /// Message for the module that there was an error while loading an image
        /// </summary>
        /// <param name="url">The url of the image.</param>
        /// <param name="errorMessage">The error message.</param>
        public void LoadImageError(string url, string errorMessage)
        {
            // The url must match the one from onLoadImage so the module can fail the right pending
            // load.
            Call("loadImageError", new object[] { url, errorMessage });
        }

        /// <summary>
        /// Message for the module to retry the connection.
        /// </summary>
        public void ConnectivityRetry()
        {
            // This asks the module to retry after it reported going offline through
            // onConnectivityStatusChange.
            Call("connectivityRetry");
        }
        #endregion

        #region SelectFunction

        /// <summary>
        /// Handles a call from the module: decodes it, selects the function and answers the module
        /// with the result. A request that does not decode is reported through ModuleControlError.
        /// </summary>
        private void FlashPlayer_FlashCall(object sender, FlashCallEventArgs e)
        {
            ExternalInterfaceCall functionCall;
            try
            {
                functionCall = ExternalInterfaceSerializer.DecodeInvoke(e.Request);
            }
            catch (FormatException formatException)
            {
                OnModuleControlError(formatException.Message, e.Request);
                return;
            }
            _flashPlayer.SetReturnValue(ExternalInterfaceSerializer.EncodeResult(SelectFunction(functionCall)));
        }

        /// <summary>
        /// Called when the controller receives an external interface call.
        /// </summary>
        /// <param name="functionCall">The function call (verified) in which the module call is encoded.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool SelectFunction(ExternalInterfaceCall functionCall)
        {
            // A null function name is logged as "NULL" so the trace line still gets written.
            Trace.TraceInformation("ModuleControl SelectFunction(" + (functionCall.FunctionName ?? "NULL") + ")");
            switch (functionCall.FunctionName)
            {
                // The return value tells the module whether the host took the request. False from
                // onInit lets the module initialize without waiting for a reply. False from the
                // photo services leaves the request to the module's own service.
                case "onInit":
                    return OnModuleInit(functionCall.GetArgument<string>(0));

                case "onGetPhotoNodes":
                    return OnModuleGetPhotoNodes(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1));

                case "onGetPhotoItems":
                    return OnModuleGetPhotoItems(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1));

                case "onAddPhotosToSelection":
                    return OnModuleAddPhotosToSelection();

                case "onSelectPhotos":
                    return OnModuleSelectPhotos();

                case "onUploadPhotos":
                    return OnModuleUploadPhotos();

                case "onEditPhoto":
                    return OnModuleEditPhoto(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1));

                case "onSave":
                    return OnModuleSave();

                case "onSaveComplete":
                    return OnModuleSaveComplete();

                case "onCreateLocalSaveDocumentComplete":
                    // The thumbnail is read as a binary argument, unlike the string arguments
                    // around it.
                    return OnCreateLocalSaveDocumentComplete(functionCall.GetArgument<string>(0), functionCall.GetBinaryArgument(1));

                case "onCreateLocalRecoveryDocumentComplete":
                    return OnCreateLocalRecoveryDocumentComplete(functionCall.GetArgument<string>(0));

                case "onLoadImage":
                    return OnModuleLoadImage(functionCall.GetArgument<string>(0));

                case "onAddToCartComplete":
                    return OnModuleAddToCartComplete(functionCall.GetArgument<string>(0));

                case "onCloseComplete":
                    return OnModuleCloseComplete();

                // Tracking calls always answer false, even when a handler ran, so the module never
                // waits on the host for them.
                case "onTrackEvent":
                    // Label, value and priority are optional, so the two numbers are read as
                    // nullable doubles.
                    OnModuleTrackEvent(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1), functionCall.GetArgument<string>(2), functionCall.GetArgument<double?>(3), functionCall.GetArgument<double?>(4));
                    return false;

                case "onTrackPageView":
                    OnModuleTrackPageView(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1), functionCall.GetArgument<string>(2), functionCall.GetArgument<string>(3));
                    return false;

                case "onConnectivityStatusChange":
                    return OnModuleConnectivityStatusChange(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1), functionCall.GetArgument<string>(2));

                case "onError":
                    return OnModuleError(functionCall.GetArgument<string>(0), functionCall.GetArgument<string>(1));

                // Unknown function names are reported through ModuleControlError and answered
                // false instead of throwing. C# also sends a null FunctionName to this branch.
                default:
                    OnModuleControlError(string.Format(CultureInfo.InvariantCulture, Resources.ModuleControlErrorMessageFormatForSelectFunction, functionCall.FunctionName), null);
                    return false;
            }
        }
        #endregion
    }
}
