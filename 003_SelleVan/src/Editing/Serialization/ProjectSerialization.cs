using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using SelleVan.Common;
using SelleVan.Editing.Serialization.Internal;

namespace SelleVan.Editing.Serialization
{
    /// <summary>
    /// A project file: the express (storyboard) timeline and the advanced timeline, and which of
    /// the two was active. Version 2 and later hold both timelines.
    /// </summary>
    public class EditingProject
    {
        public const int CurrentVersion = 2;

        [XmlAttribute]
        public int Version = CurrentVersion;

        [DefaultValue(EditingViewMode.Timeline)]
        public EditingViewMode ActiveMode = EditingViewMode.Timeline;

        public Timeline ExpressTimeline;

        public Timeline Timeline;

        /// <summary>
        /// The media library of a project before version 2, which held one timeline.
        /// </summary>
        public List<SelleVan.AssetsManager.Serialization.Group> MediaData;
    }

    /// <summary>
    /// One timeline: its tracks in order (effect track, video tracks, audio tracks) and the media
    /// library groups its items come from.
    /// </summary>
    public class Timeline : SerializableObject
    {
        private const int DEFINITIONVERSION = 1;

        [XmlArrayItem(typeof(EffectTrack)), XmlArrayItem(typeof(VideoTrack)), XmlArrayItem(typeof(AudioTrack))]
        public Track[] Tracks;

        public List<SelleVan.AssetsManager.Serialization.Group> MediaData;

        public string Name;

        public TimelineVideoFormat VideoFormat;

        public TimelineAudioFormat AudioFormat;

        public Timeline()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        [XmlIgnore]
        public override int DefinitionVersion
        {
            get { return DEFINITIONVERSION; }
        }
    }

    /// <summary>
    /// The stored part of a track: its name, whether it shows, and its items.
    /// </summary>
    [XmlInclude(typeof(EffectTrack)), XmlInclude(typeof(VideoTrack)), XmlInclude(typeof(AudioTrack))]
    public abstract class Track : SerializableObject
    {
        public string Name;

        [DefaultValue(true)]
        public bool IsVisible = true;

        [DefaultValue(false)]
        public bool IsItemsLocked;

        [XmlArrayItem(typeof(TransitionItem)), XmlArrayItem(typeof(EffectItem)), XmlArrayItem(typeof(TextItem)),
         XmlArrayItem(typeof(SceneItem)), XmlArrayItem(typeof(PlaceholderItem)), XmlArrayItem(typeof(ImageItem)),
         XmlArrayItem(typeof(AudioItem)), XmlArrayItem(typeof(VideoItem)), XmlArrayItem(typeof(CompositeItem))]
        public VisualItem[] Items;
    }

    public class AudioTrack : Track
    {
        private const int DEFINITIONVERSION = 1;

        public AudioTrack()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        [XmlIgnore]
        public override int DefinitionVersion
        {
            get { return DEFINITIONVERSION; }
        }
    }

    public class EffectTrack : Track
    {
        private const int DEFINITIONVERSION = 1;

        public EffectTrack()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        [XmlIgnore]
        public override int DefinitionVersion
        {
            get { return DEFINITIONVERSION; }
        }
    }
}
