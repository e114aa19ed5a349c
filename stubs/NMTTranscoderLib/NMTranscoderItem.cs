// Stand-in for the NMT transcoder COM library: one item of a transcoder's tree. An item with a
// source path is a file the transcoder reads (its children are its streams, as ffprobe lists them),
// or a DVD title whose files it reads one after the other (see DvdSource); its options say whether it
// is used, where its output goes, and the profile, range, crop and subtitle files it is written with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FFMpegCore;

namespace NMTTranscoderLib
{
    internal class NMTranscoderItem : INMTranscoderItemConfigurator, INMTranscoderOptions,
        INMTranscoderOptionSetOutputFileName, INMTranscoderOptionUseItem, INMMetaInformation,
        INMTranscoderOptionRange, INMTranscoderConfiguratorSourceFile, INMTranscoderOptionEstimatedSize,
        INMTranscoderOptionGenericProfile, INMTranscoderOptionCrop, INMTranscoderConfiguratorSourceVideoDvd,
        INMTranscoderOptionSubtitle
    {
        internal const string SourceFileConfigurator = "NMT.Configurator.Source.File";
        internal const string SourceDvdConfigurator = "NMT.Configurator.Source.VideoDvd..{CF02FBBE-4D0C-49D1-B0F6-63B54D4CA390}";
        internal const string ItemTypeKey = "NMT.MetaData.Item.Type";

        internal const string UseItemOption = "NMT.Option.UseItem..{CC15DC07-B626-4ee8-892C-9B5819C304DA}";
        internal const string OutputFileNameOption = "NMT.Option.SetOutputFileName..{9A3EF1F8-2EE8-4217-A8F4-DF89A4F4D26A}";
        internal const string RangeOption = "NMT.Option.Range..{90A21290-3F23-4786-A246-3D4C8E64AB30}";
        internal const string EstimatedSizeOption = "NMT.Option.EstimatedSize";
        internal const string GenericProfileOption = "NMT.Option.GenericProfile..{0C4FC8A3-7271-4791-99D7-197377058D9D}";
        internal const string CropOption = "NMT.Option.Crop..{7CC64DC8-AA47-4825-9231-72CAD6B82E2A}";
        internal const string SubtitleOption = "NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}";

        private readonly List<NMTranscoderItem> _children = new List<NMTranscoderItem>();
        private readonly Dictionary<string, object> _metaInformation = new Dictionary<string, object>();
        private NMT_OPTION_USEITEM_STATE _useItem = NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_ENABLED;
        private int _cropTop, _cropLeft, _cropBottom, _cropRight;
        private NMTVideoDvd _videoDvd;
        private readonly List<Subtitle> _subtitles = new List<Subtitle>();
        private bool _subtitlesEnabled;
        private uint _subtitleOutputMode;

        public NMTranscoderItem(string id, string sourcePath)
        {
            Id = id;
            SourcePath = sourcePath;
            SourceFiles = sourcePath == null ? new string[0] : new[] { sourcePath };
            RangeEnd = -1;
            StreamIndex = -1;
        }

        public string Id { get; private set; }

        /// <summary>
        /// The first of the source files.
        /// </summary>
        public string SourcePath { get; private set; }

        /// <summary>
        /// The files the item reads, in order: its file, or the files of a DVD title.
        /// </summary>
        public IList<string> SourceFiles { get; set; }

        public string OutputFileName { get; private set; }

        /// <summary>
        /// A file's stream: its index among the file's streams (as ffprobe numbers them); -1 for any
        /// other item.
        /// </summary>
        public int StreamIndex { get; private set; }

        /// <summary>
        /// Whether the item is a timeline (added through the timeline configurator).
        /// </summary>
        public bool IsTimeline { get; set; }

        /// <summary>
        /// Whether the item writes its used files one after another into its one output (the root
        /// of a timeline transcoder).
        /// </summary>
        public bool IsSequence { get; set; }

        public INMTranscoderProfileGeneric Profile { get; set; }

        public bool IsUsed
        {
            get { return _useItem == NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_ENABLED; }
        }

        public IList<NMTranscoderItem> Children
        {
            get { return _children; }
        }

        public INMTranscoderOptions GetItemOptions()
        {
            return this;
        }

        public int GetChildItemCount()
        {
            return _children.Count;
        }

        public string GetChildItemId(int index)
        {
            return _children[index].Id;
        }

        public INMTranscoderItemConfigurator GetChildItemConfigurator(string itemId)
        {
            return _children.Find(c => c.Id == itemId);
        }

        /// <summary>
        /// The options of a file, of a timeline, and of any other item (a stream).
        /// </summary>
        private string[] OptionIds
        {
            get
            {
                return SourcePath != null ? new[] { UseItemOption, EstimatedSizeOption, OutputFileNameOption, RangeOption, GenericProfileOption, CropOption, SubtitleOption }
                    : IsTimeline || IsSequence ? new[] { UseItemOption, EstimatedSizeOption, OutputFileNameOption, GenericProfileOption, SubtitleOption }
                    : new[] { UseItemOption, EstimatedSizeOption };
            }
        }

        public bool IsOptionSupported(string optionId)
        {
            return Array.IndexOf(OptionIds, optionId) >= 0;
        }

        public object GetOption(string optionId)
        {
            return IsOptionSupported(optionId) ? this : null;
        }

        public int GetOptionCount()
        {
            return OptionIds.Length;
        }

        public string GetOptionId(int index)
        {
            return OptionIds[index];
        }

        /// <summary>
        /// A timeline, a sequence, an output profile, a range, a crop or a subtitle file makes the
        /// output other than the input: such an item is rendered or encoded, not copied.
        /// </summary>
        public bool ChangesOutput
        {
            get { return IsTimeline || IsSequence || Profile != null || RangeStart != 0 || RangeEnd > 0 || _cropTop != 0 || _cropLeft != 0 || _cropBottom != 0 || _cropRight != 0 || Subtitles.Any(); }
        }

        /// <summary>
        /// An item's output is taken as large as the used source files under it (an encode's size is
        /// known only once it is written).
        /// </summary>
        public long GetEstimatedSize()
        {
            if (!IsUsed)
            {
                return 0;
            }
            long size = SourceFiles.Where(File.Exists).Sum(f => new FileInfo(f).Length);
            foreach (var child in _children)
            {
                size += child.GetEstimatedSize();
            }
            return size;
        }

        public void SetFileName(string fileName, bool autoExtend)
        {
            OutputFileName = fileName;
        }

        public void SetUseItem(NMT_OPTION_USEITEM_STATE state)
        {
            _useItem = state;
        }

        public NMT_OPTION_USEITEM_STATE GetUseItem()
        {
            return _useItem;
        }
    
        /// <summary>
        /// Meta information the transcoder found for this item.
        /// </summary>
        public IDictionary<string, object> MetaInformation
        {
            get { return _metaInformation; }
        }

        /// <summary>
        /// The part of the source that is transcoded, in 100 ns ticks; an end of 0 or below is the source's end
        /// (-1 until a range is set: the whole source).
        /// </summary>
        public long RangeStart { get; private set; }

        public long RangeEnd { get; private set; }

        public void GetRange(out long start, out long end)
        {
            start = RangeStart;
            end = RangeEnd;
        }

        public void SetRange(long start, long end)
        {
            if (start < 0 || (end > 0 && end < start))
            {
                throw new ArgumentOutOfRangeException("end");
            }
            RangeStart = start;
            RangeEnd = end;
        }

        public void GetCropRect(out int top, out int left, out int bottom, out int right)
        {
            top = _cropTop;
            left = _cropLeft;
            bottom = _cropBottom;
            right = _cropRight;
        }

        public void SetCropRect(int top, int left, int bottom, int right)
        {
            _cropTop = top;
            _cropLeft = left;
            _cropBottom = bottom;
            _cropRight = right;
        }

        /// <summary>
        /// A subtitle file written with the item's output: embedded as a subtitle stream (at its
        /// index among them), or forced (burned into the picture). It starts in the output at Begin
        /// (100 ns ticks), moved by its delay (ms), its timing converted from one frame rate to the
        /// other where both are set; the output takes it for the range it takes of the picture (its
        /// end is that range's).
        /// </summary>
        internal sealed class Subtitle
        {
            public uint Index;
            public string Path;
            public string Tag;
            public long Begin;
            public int Delay;
            public double FromFramerate, ToFramerate;
            public bool Forced;
        }

        /// <summary>
        /// The subtitle files the item's output takes while the subtitle option is on.
        /// </summary>
        public IEnumerable<Subtitle> Subtitles
        {
            get { return _subtitlesEnabled ? _subtitles : Enumerable.Empty<Subtitle>(); }
        }

        bool INMTranscoderOptionSubtitle.Enabled
        {
            get { return _subtitlesEnabled; }
            set { _subtitlesEnabled = value; }
        }

        public void AddEmbeddedSubtitle(uint index, string subtitlePath, string tag, long beginTime, long endTime, int delay, double fromFramerate, double toFramerate)
        {
            _subtitles.Add(new Subtitle { Index = index, Path = subtitlePath, Tag = tag, Begin = beginTime, Delay = delay, FromFramerate = fromFramerate, ToFramerate = toFramerate });
        }

        public void SetForcedSubtitle(string subtitlePath, long beginTime, long endTime, int delay, double fromFramerate, double toFramerate)
        {
            _subtitles.Add(new Subtitle { Path = subtitlePath, Begin = beginTime, Delay = delay, FromFramerate = fromFramerate, ToFramerate = toFramerate, Forced = true });
        }

        public void GetOutputMode(ref uint outputMode)
        {
            outputMode = _subtitleOutputMode;
        }

        public void SetOutputMode(uint outputMode)
        {
            _subtitleOutputMode = outputMode;
        }

        /// <summary>
        /// The file source and the video DVD source.
        /// </summary>
        public object GetSourceConfigurator(string configuratorId)
        {
            return configuratorId == SourceFileConfigurator || configuratorId == SourceDvdConfigurator ? this : null;
        }

        /// <summary>
        /// The DVD the item reads: its titles become the item's children.
        /// </summary>
        public NMTVideoDvd VideoDvd
        {
            get { return _videoDvd; }
            set
            {
                DvdSource.Read(this, value.VideoDvdPath);
                _videoDvd = value;
            }
        }

        /// <summary>
        /// The file becomes a child item; its streams are its children: its video, audio and subtitle
        /// streams in the file's order, as ffprobe (through FFMpegCore) reads them. Where ffprobe can't
        /// read the file or finds none of them, a RIFF/WAVE file has one audio stream, any other file
        /// none.
        /// </summary>
        public void AddSourceFile(string path)
        {
            var file = new NMTranscoderItem("File" + _children.Count, path);
            try
            {
                var analysis = FFProbe.Analyse(path);
                foreach (var probed in analysis.VideoStreams.Cast<MediaStream>().Concat(analysis.AudioStreams).Concat(analysis.SubtitleStreams).OrderBy(s => s.Index))
                {
                    file.AddStream(probed is VideoStream ? "VIDEO" : probed is AudioStream ? "AUDIO" : "SUBPICTURE").StreamIndex = probed.Index;
                }
            }
            catch (Exception)
            {
                // No ffprobe, or a file it can't read.
            }
            if (file.Children.Any())
            {
                _children.Add(file);
                return;
            }
            bool isWave = false;
            if (System.IO.File.Exists(path))
            {
                using (var stream = System.IO.File.OpenRead(path))
                {
                    var header = new byte[12];
                    isWave = stream.Read(header, 0, 12) == 12 && System.Text.Encoding.ASCII.GetString(header, 0, 4) == "RIFF"
                             && System.Text.Encoding.ASCII.GetString(header, 8, 4) == "WAVE";
                }
            }
            if (isWave)
            {
                file.AddStream("AUDIO");
            }
            _children.Add(file);
        }

        /// <summary>
        /// A folder is opened as a video DVD.
        /// </summary>
        public void SetSourcePath(string path)
        {
            if (Directory.Exists(path))
            {
                var dvd = new NMTVideoDvdClass();
                dvd.OpenVideoDvd(path);
                VideoDvd = dvd;
                return;
            }
            _children.Clear();
            AddSourceFile(path);
        }

        private NMTranscoderItem AddStream(string type)
        {
            var stream = new NMTranscoderItem(Id + ".Stream" + _children.Count, null);
            stream.MetaInformation[ItemTypeKey] = type;
            _children.Add(stream);
            return stream;
        }

        public INMMetaInformation GetItemMetaInformation()
        {
            return this;
        }

        public object GetValue(string key)
        {
            object value;
            if (!_metaInformation.TryGetValue(key, out value))
            {
                throw new KeyNotFoundException(key);
            }
            return value;
        }
    }
}
