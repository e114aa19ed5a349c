/*
 * Instance wrapper that builds media paths from a Windows path on a volume or from a full path,
 * handing its arguments unchanged to MediaPath.
 */
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Makes media paths.
    /// </summary>
    public class MediaPathFactory
    {
        public IMediaPath CreateFromWindowsPath(IVolumeDescriptor volume, string windowsPath, bool isDirectory)
        {
            return MediaPath.CreateFromWindowsPath(volume, windowsPath, isDirectory);
        }

        public IMediaPath CreateFromFullPath(string fullPath, bool isDirectory)
        {
            return new MediaPath(fullPath, isDirectory);
        }
    }
}
