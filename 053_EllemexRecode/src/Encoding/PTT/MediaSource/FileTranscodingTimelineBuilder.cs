using System.Collections.Generic;
using System.Xml.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT.MediaSource
{
    /// <summary>
    /// Builds a timeline (montage) from the media of several jobs, in the order they are added,
    /// and hands their source files to a timeline transcoder.
    /// </summary>
    internal class FileTranscodingTimelineBuilder
    {
        private readonly List<KeyValuePair<MediaContentJobVM, IItem>> _sources = new List<KeyValuePair<MediaContentJobVM, IItem>>();

        /// <summary>
        /// Adds a job's media (only the given title of it, or all of it when the title is null).
        /// A null job adds nothing.
        /// </summary>
        public void AddMediaSource(MediaContentJobVM job, IItem title)
        {
            if (job != null)
            {
                _sources.Add(new KeyValuePair<MediaContentJobVM, IItem>(job, title));
            }
        }

        /// <summary>
        /// Adds each media's file to the transcoder, in order, with the range and crop of its title (the one
        /// given, else the one its job previews, else its main title).
        /// </summary>
        public void AttachToTranscoder(INMTranscoder transcoder)
        {
            var root = transcoder.GetTranscoderSource();
            foreach (var source in _sources)
            {
                TranscodeHelper.AddSourceFile(transcoder, source.Key.Job.MediaSourcePath);
                var title = (source.Value ?? source.Key.SelectedItem ?? source.Key.MediaSource?.MainTitle) as PttItem;
                if (title != null)
                {
                    var trim = title.Trim;
                    var file = root.GetChildItemConfigurator(root.GetChildItemId(root.GetChildItemCount() - 1));
                    OptionsHelper.SetRange(file.GetItemOptions(), trim.Start.Ticks, trim.End.Ticks);
                    OptionsHelper.SetCrop(file.GetItemOptions(), title.Crop);
                }
            }
        }

        /// <summary>
        /// The timeline as XML: one Source element per added media, with its path and title.
        /// </summary>
        public string TimelineXmlData
        {
            get
            {
                var timeline = new XElement("Timeline");
                foreach (var source in _sources)
                {
                    var element = new XElement("Source", new XAttribute("Path", source.Key.Job.MediaSourcePath ?? string.Empty));
                    if (source.Value != null)
                    {
                        element.Add(new XAttribute("Title", source.Value.Name ?? string.Empty));
                    }
                    timeline.Add(element);
                }
                return timeline.ToString();
            }
        }
    }
}
