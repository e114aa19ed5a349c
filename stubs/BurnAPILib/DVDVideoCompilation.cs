// Stand-in for the BurnAPI COM library: a DVD-Video compilation. Burning copies the files under
// RootNode onto the recorder's disc folder (see OpticalDevice).
using System;
using System.Collections.Generic;
using System.Linq;

namespace BurnAPILib
{
    public class DVDVideoCompilation
    {
        private readonly FileSystemSettings _settings = new FileSystemSettings();

        /// <summary>The folder whose content goes onto the disc (VIDEO_TS and AUDIO_TS).</summary>
        public INode RootNode { get; set; }

        public FileSystemSettings FSSettings
        {
            get { return _settings; }
        }

        /// <summary>Size of the compilation in 2048-byte blocks (each file takes whole blocks).</summary>
        public uint GetSize()
        {
            return (uint)Files(RootNode).Sum(f => (f.Size + OpticalDevice.BlockSize - 1) / OpticalDevice.BlockSize);
        }

        /// <summary>Starts writing the compilation to the disc in device. With simulate nothing is written.</summary>
        public IBurnProgress Burn(IOpticalDevice device, bool finalize, bool simulate)
        {
            return new BurnProgress((OpticalDevice)device, RootNode, _settings.VolumeName, simulate);
        }

        internal static IEnumerable<INode> Files(INode node)
        {
            if (node == null)
            {
                return Enumerable.Empty<INode>();
            }
            return node.IsFolder ? node.Children.SelectMany(Files) : new[] { node };
        }
    }
}
