/*
 * Implements the shell's IFolderFilter so a folder browser shows every folder, but only those
 * files whose parsing name ends in one of ValidExtension. ShouldShow returns S_OK to show an item
 * and S_FALSE to hide it. GetEnumFlags asks for both folders and non-folders, so files reach
 * ShouldShow at all.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    [ComVisible(true)]
    [Guid("3766C955-DA6F-4fbc-AD36-311E342EF180")]
    class FilterByExtension : IFolderFilter
    {
        private const uint SFGAO_FOLDER = 0x20000000;

        /// <summary>
        /// Extensions are given without the dot and matched case-insensitively; an empty array
        /// hides every file.
        /// </summary>
        public string[] ValidExtension = new string[] { };

        public int ShouldShow(object psf, IntPtr pidlFolder, IntPtr pidlItem)
        {
            string sDisplay;
            IShellFolder shellFolder;
            shellFolder = (IShellFolder)psf;

            STRRET strRet;
            shellFolder.GetDisplayNameOf(pidlItem, ShellApi.SHGDN_FORPARSING, out strRet);
            ShellApi.StrRetToBSTR(ref strRet, IntPtr.Zero, out sDisplay);

            IntPtr[] arrayPidls = new IntPtr[1];
            arrayPidls[0] = pidlItem;
            // Seeding the in/out mask with SFGAO_FOLDER asks for the folder attribute only.
            uint psfa = SFGAO_FOLDER;
            shellFolder.GetAttributesOf(1, arrayPidls, ref psfa);
            if ((psfa & SFGAO_FOLDER) == SFGAO_FOLDER)
                return ShellApi.S_OK;

            if (!ValidExtension.Any(validExt => sDisplay.ToUpper().EndsWith("." + validExt.ToUpper())))
            {
                return ShellApi.S_FALSE;
            }
            return ShellApi.S_OK;
        }

        public int GetEnumFlags(object psf, IntPtr pidlFolder, IntPtr phwnd, out uint pgrfFlags)
        {
            pgrfFlags = ShellApi.SHCONTF_FOLDERS | ShellApi.SHCONTF_NONFOLDERS;
            return ShellApi.S_OK;
        }
    }
}
