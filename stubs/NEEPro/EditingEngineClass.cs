// Stand-in for NEEPro.EditingEngineClass, the maker's editing engine (COM). Nothing is decoded or rendered: it builds timelines in memory (streams, tracks, clips, effect tracks and effects), cuts export timelines from them, saves and loads a timeline as an XML project file with the application and version that saved it, reads image sizes, and starts the segmentation engine.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NEEPro
{
    public class EditingEngineClass : IEditingEngine
    {
        private readonly EffectManager effectManager = new EffectManager();
        private VosEngine vosEngine;

        public ITimeline CreateTimeline(TLFormat format)
        {
            return new TimelineClass(format);
        }

        /// <summary>
        /// A new timeline in the export format that holds the source clips cut to the span, and the
        /// same effect tracks as the source (so what is shown on the source is exported).
        /// </summary>
        public ITimeline CreateExportTimeline(ITimeline timeline, TLFormat format, TLTimeSpan span)
        {
            TimelineClass export = new TimelineClass(format);
            CopyComposition(timeline.GetVideoStream().GetComposition(), export.GetVideoStream().GetComposition(), span);
            CopyComposition(timeline.GetAudioStream().GetComposition(), export.GetAudioStream().GetComposition(), span);
            return export;
        }

        private static void CopyComposition(ITimelineComposition source, ITimelineComposition target, TLTimeSpan span)
        {
            for (uint i = 0; i < source.Size; i++)
            {
                TimelineTrack sourceTrack = (TimelineTrack)source.GetTimelineLayer(i);
                ITimelineTrack track = target.AddTrack(i, sourceTrack.LayerType);
                for (uint j = 0; j < sourceTrack.ObjectSize; j++)
                {
                    ITimelineObject item = sourceTrack.GetObject(j);
                    TLObjectProperty property = item.Property;
                    property.mediaSpan.start = Math.Max(property.mediaSpan.start, span.start);
                    property.mediaSpan.end = span.end > 0 ? Math.Min(property.mediaSpan.end, span.end) : property.mediaSpan.end;
                    if (property.mediaSpan.end > property.mediaSpan.start)
                    {
                        track.Add(track.ObjectSize, ref property, item.Path);
                    }
                }
                ITimelineEffectSet sourceSet = sourceTrack.GetEffectSet();
                ITimelineEffectSet targetSet = track.GetEffectSet();
                for (uint k = 0; k < sourceSet.TrackSize; k++)
                {
                    targetSet.ResumeInsert(sourceSet.GetEffectTrack(k), (int)k);
                }
            }
        }

        public void SaveTimeline2(TLAppType appType, string url, string version, ITimeline timeline)
        {
            new XDocument(Build(appType, version, timeline)).Save(url);
        }

        /// <summary>The timeline as the bytes of the same XML document a project file holds.</summary>
        public byte[] SaveTimelineToSerializedStream(ITimeline timeline)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XDocument(Build(default(TLAppType), string.Empty, timeline)).Save(stream);
                return stream.ToArray();
            }
        }

        public ITimeline LoadTimelineSerializedStream(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return Read(XDocument.Load(stream).Root);
            }
        }

        private static XElement Build(TLAppType appType, string version, ITimeline timeline)
        {
            TimelineClass source = (TimelineClass)timeline;
            TLFormat format = source.Format;
            XElement root = new XElement("NEEProject",
                new XAttribute("app", appType),
                new XAttribute("version", version ?? string.Empty),
                new XElement("Video",
                    Attr("width", format.videoFmt.width), Attr("height", format.videoFmt.height),
                    Attr("frameRateNumerator", format.videoFmt.frameRateNumerator), Attr("frameRateDenominator", format.videoFmt.frameRateDenominator),
                    Attr("displayAspectNumerator", format.videoFmt.displayAspectNumerator), Attr("displayAspectDenominator", format.videoFmt.displayAspectDenominator),
                    Attr("frameDuration", format.videoFmt.frameDuration),
                    SaveComposition(timeline.GetVideoStream().GetComposition())),
                new XElement("Audio",
                    Attr("samplingRate", format.audioFmt.samplingRate), Attr("channels", format.audioFmt.channels),
                    SaveComposition(timeline.GetAudioStream().GetComposition())),
                new XElement("Mark", Attr("start", timeline.MarkRange.start), Attr("end", timeline.MarkRange.end)));
            return root;
        }

        private static XAttribute Attr(string name, object value)
        {
            return new XAttribute(name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static XElement SaveComposition(ITimelineComposition composition)
        {
            XElement element = new XElement("Composition", SaveEffectSet(composition.GetEffectSet()));
            for (uint i = 0; i < composition.Size; i++)
            {
                TimelineTrack track = (TimelineTrack)composition.GetTimelineLayer(i);
                XElement trackElement = new XElement("Track", new XAttribute("type", track.LayerType), SaveEffectSet(track.GetEffectSet()));
                for (uint j = 0; j < track.ObjectSize; j++)
                {
                    ITimelineObject item = track.GetObject(j);
                    trackElement.Add(new XElement("Object", new XAttribute("path", item.Path ?? string.Empty),
                        new XAttribute("type", item.Property.type),
                        Attr("start", item.Property.mediaSpan.start), Attr("end", item.Property.mediaSpan.end)));
                }
                element.Add(trackElement);
            }
            return element;
        }

        private static XElement SaveEffectSet(ITimelineEffectSet set)
        {
            XElement element = new XElement("EffectSet");
            for (uint i = 0; i < set.TrackSize; i++)
            {
                ITimelineEffectTrack track = set.GetEffectTrack(i);
                XElement trackElement = new XElement("EffectTrack", new XAttribute("name", track.Name ?? string.Empty), new XAttribute("visible", track.Visible));
                for (uint j = 0; j < track.EffectSize; j++)
                {
                    ITimelineEffect effect = track.GetEffect(j);
                    IMotionTracker tracker = effect.AsMotionTracker();
                    XElement effectElement = new XElement("Effect", new XAttribute("uuid", effect.UUID ?? string.Empty),
                        Attr("start", effect.TimeSpan.start), Attr("end", effect.TimeSpan.end), new XAttribute("visible", effect.Visible),
                        new XElement("Tracker", new XAttribute("enabled", tracker.EnableTracking), Rect("ROI", tracker.ROI),
                            Attr("confidence", tracker.Params.confidence), Attr("useScale", tracker.Params.use_scale), Attr("isStatic", tracker.Params.is_static)));
                    for (IKeyframe keyframe = tracker.GetTrackedBox().Head; keyframe != null; keyframe = keyframe.Next)
                    {
                        XElement box = Rect("Box", keyframe.Value.ToRect());
                        box.Add(Attr("pos", keyframe.Pos));
                        effectElement.Element("Tracker").Add(box);
                    }
                    trackElement.Add(effectElement);
                }
                element.Add(trackElement);
            }
            return element;
        }

        private static XElement Rect(string name, TLRect rect)
        {
            return new XElement(name, Attr("x", rect.x), Attr("y", rect.y), Attr("width", rect.width), Attr("height", rect.height));
        }

        private static TLRect ReadRect(XElement element)
        {
            return new TLRect { x = D(element, "x"), y = D(element, "y"), width = D(element, "width"), height = D(element, "height") };
        }

        private static double D(XElement element, string name)
        {
            return double.Parse((string)element.Attribute(name), CultureInfo.InvariantCulture);
        }

        private static uint U(XElement element, string name)
        {
            return uint.Parse((string)element.Attribute(name), CultureInfo.InvariantCulture);
        }

        private static ulong UL(XElement element, string name)
        {
            return ulong.Parse((string)element.Attribute(name), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the application and version that saved a project; a motion tracker project comes
        /// with its timeline (this stand-in reads every version of its own file).
        /// </summary>
        public ProjectInfo LoadTimeline2(string url)
        {
            XElement root = XDocument.Load(url).Root;
            ProjectInfo info = new ProjectInfo();
            info.appType = (TLAppType)Enum.Parse(typeof(TLAppType), (string)root.Attribute("app"));
            info.versionString = (string)root.Attribute("version");
            if (info.appType == TLAppType.TL_APP_MOTION_TRACKER)
            {
                info.timeline = Read(root);
            }
            return info;
        }

        public ITimeline LoadTimeline(string url)
        {
            return Read(XDocument.Load(url).Root);
        }

        private static ITimeline Read(XElement root)
        {
            XElement video = root.Element("Video");
            XElement audio = root.Element("Audio");
            TLFormat format = new TLFormat();
            format.videoFmt = new TLVideoFormat
            {
                width = U(video, "width"), height = U(video, "height"),
                frameRateNumerator = U(video, "frameRateNumerator"), frameRateDenominator = U(video, "frameRateDenominator"),
                displayAspectNumerator = U(video, "displayAspectNumerator"), displayAspectDenominator = U(video, "displayAspectDenominator"),
                frameDuration = U(video, "frameDuration"),
            };
            format.audioFmt = new TLAudioFormat { samplingRate = U(audio, "samplingRate"), channels = U(audio, "channels") };
            TimelineClass timeline = new TimelineClass(format);
            ReadComposition(video.Element("Composition"), timeline.GetVideoStream().GetComposition());
            ReadComposition(audio.Element("Composition"), timeline.GetAudioStream().GetComposition());
            XElement mark = root.Element("Mark");
            timeline.MarkRange = new TLTimeSpan { start = UL(mark, "start"), end = UL(mark, "end") };
            return timeline;
        }

        private static void ReadComposition(XElement element, ITimelineComposition composition)
        {
            ReadEffectSet(element.Element("EffectSet"), composition.GetEffectSet());
            foreach (XElement trackElement in element.Elements("Track"))
            {
                ITimelineTrack track = composition.AddTrack(composition.Size, (TLLayerType)Enum.Parse(typeof(TLLayerType), (string)trackElement.Attribute("type")));
                ReadEffectSet(trackElement.Element("EffectSet"), track.GetEffectSet());
                foreach (XElement objectElement in trackElement.Elements("Object"))
                {
                    TLObjectProperty property = new TLObjectProperty();
                    property.type = (TLObjectType)Enum.Parse(typeof(TLObjectType), (string)objectElement.Attribute("type"));
                    property.mediaSpan = new TLTimeSpan { start = UL(objectElement, "start"), end = UL(objectElement, "end") };
                    track.Add(track.ObjectSize, ref property, (string)objectElement.Attribute("path"));
                }
            }
        }

        private static void ReadEffectSet(XElement element, ITimelineEffectSet set)
        {
            foreach (XElement trackElement in element.Elements("EffectTrack"))
            {
                ITimelineEffectTrack track = set.AddBelow(null);
                track.Name = (string)trackElement.Attribute("name");
                track.Visible = (bool)trackElement.Attribute("visible");
                foreach (XElement effectElement in trackElement.Elements("Effect"))
                {
                    ITimelineEffect effect = track.AddEffect(new TLTimeSpan { start = UL(effectElement, "start"), end = UL(effectElement, "end") }, (string)effectElement.Attribute("uuid"));
                    effect.Visible = (bool)effectElement.Attribute("visible");
                    XElement trackerElement = effectElement.Element("Tracker");
                    IMotionTracker tracker = effect.AsMotionTracker();
                    tracker.EnableTracking = (bool)trackerElement.Attribute("enabled");
                    tracker.ROI = ReadRect(trackerElement.Element("ROI"));
                    tracker.Params = new TLMotionTrackingParams
                    {
                        confidence = U(trackerElement, "confidence"),
                        use_scale = short.Parse((string)trackerElement.Attribute("useScale"), CultureInfo.InvariantCulture),
                        is_static = short.Parse((string)trackerElement.Attribute("isStatic"), CultureInfo.InvariantCulture),
                    };
                    foreach (XElement box in trackerElement.Elements("Box"))
                    {
                        tracker.GetTrackedBox().Add(D(box, "pos")).Value.FromRect(ReadRect(box));
                    }
                }
            }
        }

        public IEffectManager GetEffectManager()
        {
            return effectManager;
        }

        public INEImageMetaData CreateImageMetaData()
        {
            return new ImageMetaData();
        }

        /// <summary>Starts the segmentation engine and reports it loaded.</summary>
        public void CreateVosEngine(IVosLoadEvent loadEvent)
        {
            vosEngine = new VosEngine();
            if (loadEvent != null)
            {
                loadEvent.OnLoadCompleted(0);
            }
        }

        public IVosEngine GetVosEngine()
        {
            return vosEngine;
        }
    }
}
