// Stand-in for NEE.NeTLParserClass of the maker's editing engine (COM interop): the timeline's groups (output format), tracks
// and sources (file, stream, media and timeline times) as XML; effects and transitions are not written.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace NEE
{
    public class NeTLParserClass : NeTLParser
    {
        public void Timeline2XMLFile(INeTimeline timeline, string path)
        {
            NeTimeline source = timeline as NeTimeline;
            if (source == null)
            {
                throw new ArgumentException("timeline is no timeline of this engine", "timeline");
            }

            var root = new XElement("timeline");
            for (int g = 0; g < source.GroupsCount; g++)
            {
                INeTimelineGroup group = source.GetGroup(g);
                TLOutputFormat format = group.OutputFormat;
                var groupElement = new XElement("group",
                    new XAttribute("type", format.Type),
                    new XAttribute("width", format.VideoFormat.Width),
                    new XAttribute("height", format.VideoFormat.Height),
                    new XAttribute("aspectRatio", format.VideoFormat.AspectRatio),
                    new XAttribute("frameDuration", format.VideoFormat.FrameDuration),
                    new XAttribute("color", format.VideoFormat.Color),
                    new XAttribute("samplesPerSecond", format.AudioFormat.SamplesPerSecond),
                    new XAttribute("channels", format.AudioFormat.Channels),
                    new XAttribute("bitsPerSample", format.AudioFormat.BitsPerSample));
                INeTimelineComposition composition = group as INeTimelineComposition;
                for (int t = 0; composition != null && t < composition.VTracksCount; t++)
                {
                    INeTimelineTrack track = composition.GetVTrack(t) as INeTimelineTrack;
                    NeTimelineTrack neTrack = track as NeTimelineTrack;
                    var trackElement = new XElement("track", new XAttribute("mixable", neTrack == null || neTrack.IsMixable));
                    for (int s = 0; track != null && s < track.SourcesCount; s++)
                    {
                        NeTimelineSource item = track.GetSource(s);
                        trackElement.Add(new XElement("source",
                            new XAttribute("media", item.MediaName ?? string.Empty),
                            new XAttribute("stream", item.StreamIndex),
                            new XAttribute("mediaStart", item.MediaTime.StartTime),
                            new XAttribute("mediaStop", item.MediaTime.StopTime),
                            new XAttribute("start", item.TimelineTime.StartTime),
                            new XAttribute("stop", item.TimelineTime.StopTime)));
                    }

                    groupElement.Add(trackElement);
                }

                root.Add(groupElement);
            }

            new XDocument(root).Save(path);
        }

        public void XMLFile2Timeline(INeTimeline timeline, string path)
        {
            if (timeline == null)
            {
                throw new ArgumentNullException("timeline");
            }

            XElement root = XDocument.Load(path).Root;
            if (root == null || root.Name != "timeline")
            {
                throw new FormatException("not a timeline file: " + path);
            }

            foreach (XElement groupElement in root.Elements("group"))
            {
                var group = new NeTimelineGroupClass();
                group.OutputFormat = new TLOutputFormat
                {
                    Type = Parse<TLGroupType>(groupElement, "type"),
                    VideoFormat = new TLVideoFormat
                    {
                        Width = (int)groupElement.Attribute("width"),
                        Height = (int)groupElement.Attribute("height"),
                        AspectRatio = Parse<TLAspectRatio>(groupElement, "aspectRatio"),
                        FrameDuration = (long)groupElement.Attribute("frameDuration"),
                        Color = Parse<TLColorSpace>(groupElement, "color")
                    },
                    AudioFormat = new TLAudioFormat
                    {
                        SamplesPerSecond = (int)groupElement.Attribute("samplesPerSecond"),
                        Channels = Parse<TLAudioChannels>(groupElement, "channels"),
                        BitsPerSample = (int)groupElement.Attribute("bitsPerSample")
                    }
                };

                foreach (XElement trackElement in groupElement.Elements("track"))
                {
                    var track = new NeTimelineTrackClass { IsMixable = (bool)trackElement.Attribute("mixable") };
                    foreach (XElement sourceElement in trackElement.Elements("source"))
                    {
                        track.AddSource(new NeTimelineSourceClass
                        {
                            MediaName = (string)sourceElement.Attribute("media"),
                            StreamIndex = (int)sourceElement.Attribute("stream"),
                            MediaTime = new REFERENCE_TIME_SPAN { StartTime = (long)sourceElement.Attribute("mediaStart"), StopTime = (long)sourceElement.Attribute("mediaStop") },
                            TimelineTime = new REFERENCE_TIME_SPAN { StartTime = (long)sourceElement.Attribute("start"), StopTime = (long)sourceElement.Attribute("stop") }
                        });
                    }

                    group.AppendVideoTrack(track);
                }

                timeline.AddGroup(group);
            }
        }

        private static T Parse<T>(XElement element, string name)
        {
            return (T)Enum.Parse(typeof(T), (string)element.Attribute(name), false);
        }
    }
}
