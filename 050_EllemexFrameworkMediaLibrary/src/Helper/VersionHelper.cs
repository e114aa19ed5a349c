using System;
using System.Text.RegularExpressions;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Version class.
    /// </summary>
    public static class VersionHelper
    {
        #region Fields

        private const string VersionStringPattern = @"^\d+(\.\d+){0,3}$";

        #endregion

        #region Verify OS versions

        /// <summary>
        /// To detect whether current OS is below Windows Vista version.
        /// </summary>
        /// <returns>True means Windows XP; false means Windows Vista or above.</returns>
        public static bool IsBelowVista()
        {
            Version vista = new Version(6, 0);
            // Version 6.0 is Vista, so an NT version below it returns true. Non-NT platforms
            // always return false.
            return System.Environment.OSVersion.Platform == PlatformID.Win32NT &&
                   System.Environment.OSVersion.Version < vista;
        }

        #endregion

        #region Version string parsing

        /// <summary>
        /// Parse the given input string and returns a version class.
        /// </summary>
        /// <param name="value">Input string of version.</param>
        /// <param name="version">Output version class parsed.</param>
        /// <returns>Whether the given input string is a valid version string.</returns>
        public static bool TryParse(string value, out Version version)
        {
            // A null value makes Match throw ArgumentNullException rather than return false.
            Regex versionReg = new Regex(VersionStringPattern);
            Match versionMatch = versionReg.Match(value);
            // A single number is read as major version with minor version 0
            if (versionMatch.Success && Version.TryParse(value.IndexOf('.') < 0 ? value + ".0" : value, out version))
            {
                return true;
            }
            else
            {
                version = null;
                return false;
            }
        }

        #endregion
    }
}
