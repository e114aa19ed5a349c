using System;
using System.IO;

namespace Elnolin.Helper
{
    /// <summary>
    /// What the hub needs to know about Apple's software for Apple devices.
    /// </summary>
    public static class AppleDeviceHelper
    {
        /// <summary>
        /// Whether iTunes is there: its music library file in the user's Music folder, as the SDK's
        /// iTunes playlist import tells an installed iTunes.
        /// </summary>
        public static bool IsITunesAvailable
        {
            get
            {
                return File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "ITunes", "ITunes Music Library.xml"));
            }
        }
    }
}
