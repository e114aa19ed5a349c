/*
 * Shows a folder picker through DialogHostClient and returns the chosen path. It returns an empty
 * string on cancel, on an empty selection or when the request throws. The picker opens at the
 * nearest existing ancestor of the given path, or else at the user's Videos folder.
 */
using CommonUI.Controls;
using System;

using System.Windows;
using System.Windows.Interop;


namespace MotionTracker.EditingUI
{
    public class FolderBrowseDialog
    {
        public static string SelectFolder(string currentPath, IntPtr handle) 
        {
            // Climbs toward the root until a folder exists, so a missing "D:\Work\Old\Sub" tries
            // "D:\Work\Old" and then "D:\Work". Paths of three characters or fewer, such as "C:\",
            // stop the climb.
            while(string.IsNullOrEmpty(currentPath) == false)
            {
                if(System.IO.Directory.Exists(currentPath))
                {
                    break;
                }
                if(currentPath.Length<=3)
                {
                    break;
                }
                currentPath = System.IO.Path.GetDirectoryName(currentPath);
            }
            if (string.IsNullOrEmpty(currentPath) || !System.IO.Directory.Exists(currentPath))
                currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            try
            {
                // Blocks the calling thread until the async request finishes, and only the first
                // selected path is used.
                var dialogResult=SelleVan.Common.DialogHostClient.TryShowFolderAsync(new SelleVan.Common.DialogHostClient.DialogRequest
                {
                    Mode = SelleVan.Common.DialogHostClient.DialogMode.PickFolder,
                    InitialDirectory = currentPath
                }).GetAwaiter().GetResult();
                if (dialogResult != null && dialogResult.Ok && dialogResult.SelectedPaths != null && dialogResult.SelectedPaths.Length > 0)
                    return dialogResult.SelectedPaths[0];
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
