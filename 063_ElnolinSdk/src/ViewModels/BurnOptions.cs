namespace Elnolin.Sdk.ViewModels
{
    using System.ComponentModel.Composition;
    using System.IO;

    /// <summary>
    /// The burn options handed to the burning views: the default speed, and the user's folder for
    /// temporary files (its path ends with a separator, so a file name is appended directly).
    /// </summary>
    [Export(typeof(IBurnOptions))]
    public class BurnOptions : IBurnOptions
    {
        public BurnSpeed BurnSpeed
        {
            get { return BurnSpeed.Automatic; }
        }

        public string TempFolder
        {
            get { return Path.GetTempPath(); }
        }
    }
}
