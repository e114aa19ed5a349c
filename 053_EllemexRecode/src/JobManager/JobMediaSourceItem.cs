using System;
using System.Xml.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Utilities;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The choices a job keeps for one item of its source (by the item's id), so that they hold
    /// when the source is read again.
    /// </summary>
    public class JobMediaSourceItem
    {
        public JobMediaSourceItem(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; private set; }

        /// <summary>
        /// How a subtitle is written out (<see cref="Ellemex.Recode.Encoding.SubtitleOutputMode"/>).
        /// </summary>
        public int SubtitleOutputMode { get; set; }

        public bool Enabled { get; set; }

        public string Name { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// The edits of a media item (<see cref="IMediaItem"/>).
        /// </summary>
        public TrimRange Trim { get; set; }

        public CropRect Crop { get; set; }

        public int Rotate { get; set; }

        public bool IsSpliteByChapter { get; set; }

        public JobMediaSourceItem Clone()
        {
            return (JobMediaSourceItem)MemberwiseClone();
        }

        /// <summary>
        /// The entry as the job stack keeps it between runs; a trim or crop the entry holds is a child element.
        /// </summary>
        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                new XAttribute("UniqueId", UniqueId),
                                new XAttribute("SubtitleOutputMode", SubtitleOutputMode),
                                new XAttribute("Enabled", Enabled),
                                Name == null ? null : new XAttribute("Name", Name),
                                new XAttribute("Index", Index),
                                new XAttribute("Rotate", Rotate),
                                new XAttribute("IsSpliteByChapter", IsSpliteByChapter),
                                Trim == null ? null : new XElement("Trim", new XAttribute("Start", Trim.Start.Ticks), new XAttribute("End", Trim.End.Ticks)),
                                Crop == null ? null : new XElement("Crop", new XAttribute("Left", Crop.Left), new XAttribute("Top", Crop.Top),
                                                                   new XAttribute("Right", Crop.Right), new XAttribute("Bottom", Crop.Bottom)));
        }

        public static JobMediaSourceItem XmlDeserialize(XElement xmlElement)
        {
            var trim = xmlElement.Element("Trim");
            var crop = xmlElement.Element("Crop");
            return new JobMediaSourceItem(xmlElement.GetAttribute("UniqueId", ""))
            {
                SubtitleOutputMode = xmlElement.GetIntAttribute("SubtitleOutputMode", 0),
                Enabled = xmlElement.GetBoolAttribute("Enabled", false),
                Name = xmlElement.GetAttribute<string>("Name", null),
                Index = xmlElement.GetIntAttribute("Index", 0),
                Rotate = xmlElement.GetIntAttribute("Rotate", 0),
                IsSpliteByChapter = xmlElement.GetBoolAttribute("IsSpliteByChapter", false),
                Trim = trim == null ? null : new TrimRange { Start = TimeSpan.FromTicks(trim.GetLongAttribute("Start", 0)), End = TimeSpan.FromTicks(trim.GetLongAttribute("End", 0)) },
                Crop = crop == null ? null : new CropRect(crop.GetIntAttribute("Left", 0), crop.GetIntAttribute("Top", 0),
                                                          crop.GetIntAttribute("Right", 0), crop.GetIntAttribute("Bottom", 0))
            };
        }
    }
}
