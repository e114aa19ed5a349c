namespace Belnomex.Modules.Flash.ExternalInterface
{
    /// <summary>
    /// Strongly typed access to the message formats in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Belnomex.Modules.Flash.ExternalInterface.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Format of the error raised when a call to the module fails; {0} is the function name.
        /// </summary>
        internal static string ModuleControlErrorMessageFormatForCall
        {
            get { return ResourceManager.GetString("ModuleControlErrorMessageFormatForCall", resourceCulture); }
        }

        /// <summary>
        /// Format of the error raised for a connectivity status the control does not know; {0} is the status.
        /// </summary>
        internal static string ModuleControlErrorMessageFormatForOnModuleConnectivityStatusChange
        {
            get { return ResourceManager.GetString("ModuleControlErrorMessageFormatForOnModuleConnectivityStatusChange", resourceCulture); }
        }

        /// <summary>
        /// Format of the error raised for a function name the control does not know; {0} is the name.
        /// </summary>
        internal static string ModuleControlErrorMessageFormatForSelectFunction
        {
            get { return ResourceManager.GetString("ModuleControlErrorMessageFormatForSelectFunction", resourceCulture); }
        }
    }
}
