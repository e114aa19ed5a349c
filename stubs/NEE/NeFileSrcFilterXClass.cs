// Stand-in for NEE.NeFileSrcFilterXClass of the maker's editing engine (a COM filter), which can't be had: the file source. It decodes nothing here; it keeps its settings and
// the file it loads, which must exist.
using System.Collections.Generic;
using System.IO;

namespace NEE
{
    public class NeFileSrcFilterXClass : INeVideoFileSrcResizeCtrl, INeVideoFileSrcRateCtrl, INeVideoFileSrcMemoryCtrl, INeCustomDuration, INePartHWDecodingTypeCtrl, INeFileSourceFilter
    {
        private readonly Dictionary<_MemCtlMode, int> memoryParams = new Dictionary<_MemCtlMode, int>();
        private string fileName;
        private int audioIndex;
        private int videoIndex;

        public bool EnableVideoProc { get; set; }

        public uint Width { get; set; }

        public uint Height { get; set; }

        public uint DisplayARX { get; set; }

        public uint DisplayARY { get; set; }

        public double PlayingRate { get; set; }

        public long CustomDuration { get; set; }

        public int PartHWDecodingType { get; set; }

        public void PutMemoryCtrlParam(_MemCtlMode mode, int value)
        {
            memoryParams[mode] = value;
        }

        public void Load(string fileName, int audioIndex, int videoIndex)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The media file can't be opened.", fileName);
            this.fileName = fileName;
            this.audioIndex = audioIndex;
            this.videoIndex = videoIndex;
        }
    }
}
