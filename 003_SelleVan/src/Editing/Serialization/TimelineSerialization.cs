using SelleVan.Common;
using SelleVan.Editing.Serialization.Internal;
using System.ComponentModel;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace SelleVan.Editing.Serialization
{
    #region Track

    /// <summary>
    /// represents an video track for a timeline object.
    /// </summary>
    public class VideoTrack : Track
    {
        /// <summary>
        /// Version for <see cref="VideoTrack"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 1;

        /// <summary>
        /// Serialized with the video track so the audio that belongs to it is saved and loaded
        /// alongside; other code reads it as the companion track of this video track.
        /// </summary>
        public AudioTrack AudioTrack;

        /// <summary>
        /// The DefaultValue matches the initializer, so XmlSerializer leaves the element out when
        /// the mode is unchanged.
        /// </summary>
        [DefaultValue(TrackVideoViewMode.ThumbnailsBegining)]
        public TrackVideoViewMode ViewMode = TrackVideoViewMode.ThumbnailsBegining;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoTrack"/> class.
        /// </summary>
        public VideoTrack()
        {
            // Ids come from a process-wide counter, so each new instance, including one created
            // during deserialization, takes the next number.
            this.Id = IDProvider.NewID();
            // Stamps the object with the current format version; on load the stored value is
            // compared with DefinitionVersion to handle older files.
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="VideoTrack"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                // Must be raised whenever the serialized shape of this class changes, or older
                // files will not be recognized as older.
                return DEFINITIONVERSION;
            }
        }
    }

    #endregion

    #region Item

    /// <summary>
    /// Defines a visual item.
    /// </summary>
    [XmlInclude(typeof(TransitionItem)), XmlInclude(typeof(EffectItem)), XmlInclude(typeof(TextItem)), XmlInclude(typeof(SceneItem)), XmlInclude(typeof(PlaceholderItem)), XmlInclude(typeof(ImageItem)), XmlInclude(typeof(AudioItem)), XmlInclude(typeof(VideoItem)), XmlInclude(typeof(CompositeItem))]
    public abstract class VisualItem : SerializableObject
    {
        /// <summary>
        /// The name of the item shown on the timeline.
        /// </summary>
        public string Name;

        /// <summary>
        /// The zero-based time position of the item in the timeline. Unit: byte.
        /// </summary>
        public long StartTime;

        /// <summary>
        /// The duration of the item in the timeline, contains the clipping range. Unit: byte.
        /// </summary>
        public long Duration;

        /// <summary>
        /// The custom description of the item.
        /// </summary>
        public string Description;

        /// <summary>
        /// Left and right offsets are in the same unit as StartTime and Duration; DefaultValue(0)
        /// keeps them out of the XML when unset.
        /// </summary>
        [DefaultValue(0)]
        public long LeftOffset;

        [DefaultValue(0)]
        public long RightOffset;

        /// <summary>
        ///  Cliping range markers.
        /// </summary>
        public ClipMarker[] ClipMarkers;

        /// <summary>
        /// GroupType and GroupID together mark items that belong to one group; the speed-effect
        /// helper clears both when it breaks a PiP group.
        /// </summary>
        [DefaultValue(ItemGroupType.None)]
        public ItemGroupType GroupType;

        public Guid GroupID;
    }

    /// <summary>
    /// Defines a transistion item.
    /// </summary>
    public class TransitionItem : VisualItem
    {
        /// <summary>
        /// Version for <see cref="TransitionItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;
      
        /// <summary>
        /// Stored as attributes rather than elements, so renaming these fields changes the
        /// attribute names and breaks loading of existing files.
        /// </summary>
        [XmlAttribute]
        public SelleVan.AssetsManager.MediaTypes Type;

        [XmlAttribute]
        public Guid Guid;

        [DefaultValue(false)]
        public bool IsPropertyExpanded = false;

        public TransitionType TransitionType;

        public TransitionAlignment Alignment;

        public EffectProperty TransitionProperty;

        public string CustomName;

        /// <summary>
        /// -1 is the initializer and the default, so the attribute is only written when a real sub
        /// id is set.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(-1)]
        public int SubId = -1;

        [DefaultValue(true)]
        public bool IsVisible = true;

        [DefaultValue(InterpolateMethod.Linear)]
        public InterpolateMethod InterpolateMethod = InterpolateMethod.Linear;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionItem"/> class.
        /// </summary>
        public TransitionItem()
        {
            // Same id and version stamping as every other serializable type in this file.
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="TransitionItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a source item.
    /// </summary>
    public abstract class SourceItem : VisualItem
    {
        [DefaultValue(0)]
        public int StreamIndex;

        /// <summary>
        /// Deprecated
        /// Replaced with <see cref="Label2"/>.
        /// </summary>
        [Obsolete()]
        public System.Windows.Media.Color Label;

        /// <summary>
        /// Label2 replaces the obsolete Label color; both stay serialized so files written with
        /// either can still be read.
        /// </summary>
        [DefaultValue(Assets.Interface.LabelType.Transparent)]
        public Assets.Interface.LabelType Label2;

        /// <summary>
        /// Zero is the default and is left out of the XML.
        /// </summary>
        [DefaultValue(0)]
        public int LinkedItem;

        public string CheckSum;

        public EffectItem[] BasicEffects;

        public EffectItem[] CustomEffects;

        /// <summary>
        /// Fade transitions are held by the source item itself rather than placed on the track; the
        /// speed-effect helper clears a cross fade-in when a gap opens before the item.
        /// </summary>
        public TransitionItem FadeInTransition;

        public TransitionItem FadeOutTransition;

        /// <summary>
        /// -1 is the initializer and the default, so the value is only written when an aspect ratio
        /// has been set.
        /// </summary>
        [DefaultValue(-1)]
        public double AspectRatio = -1;
    }

    /// <summary>
    /// Defines an effect item.
    /// </summary>
    public class EffectItem : VisualItem
    {
        /// <summary>
        /// Version for <see cref="EffectItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 3;

        /// <summary>
        /// Type and Guid are written as attributes; keep the names stable for existing files.
        /// </summary>
        [XmlAttribute]
        public SelleVan.AssetsManager.MediaTypes Type;

        [XmlAttribute]
        public Guid Guid;

        [DefaultValue(false)]
        public bool IsKeyFrameEnable = false;

        [DefaultValue(0)]
        public int Priority;

        public EffectType EffectType;

        [DefaultValue(false)]
        public bool IsPropertyExpanded = false;

        [DefaultValue(false)]
        public bool IsApplyToAll;

        public EffectProperty EffectProperty;

        public KeyFrameProperty[] KeyFrameProperties;

        public string CustomName;

        [XmlAttribute]
        [DefaultValue(-1)]
        public int SubId = -1;

        [DefaultValue(true)]
        public bool IsVisible = true;

        [DefaultValue(InterpolateMethod.Linear)]
        public InterpolateMethod InterpolateMethod = InterpolateMethod.Linear;

        /// <summary>
        /// ZoomRatio on an effect holds the stretch factor of a speed effect, 1 divided by the
        /// speed value, for example 0.5 for speed 2; 1 means no stretch and is not written.
        /// </summary>
        [DefaultValue(1D)]
        public double ZoomRatio = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="EffectItem"/> class.
        /// </summary>
        public EffectItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="EffectItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a text item.
    /// </summary>
    public class TextItem : SourceItem
    {
        /// <summary>
        /// Version for <see cref="TextItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 4;

        /// <summary>
        /// The setter maps SingleLineText to StaticText, so a file that stores the first guid loads
        /// as the second; reading back never yields SingleLineText.
        /// </summary>
        [XmlAttribute]
        public Guid Guid
        {
            get
            {
                return this._giud;
            }
            set
            {
                if (value == SelleVan.AssetsManager.EffectGuids.SingleLineText)
                {
                    this._giud = SelleVan.AssetsManager.EffectGuids.StaticText;
                    return;
                }
                this._giud = value;
            }
        }
        /// <summary>
        /// Starts as Guid.Empty until a value is assigned or loaded.
        /// </summary>
        private Guid _giud = Guid.Empty;

        public bool IsPropertyExpanded;

        public bool IsNeeVisible;

        public EffectProperty TextProperty;

        public string CustomName;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextItem"/> class.
        /// </summary>
        public TextItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="TextItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a scene item.
    /// </summary>
    public class SceneItem : SourceItem
    {
        /// <summary>
        /// Version for <see cref="SceneItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;
  
        [XmlAttribute]
        public Guid Guid;

        /// <summary>
        /// The full path of the thumbnail for a scene item in the library. If none, the thumbnail will use a graph for the transparent effect.
        /// </summary>
        public string Thumbnail;

        /// <summary>
        /// Holds one effect embedded in the scene, serialized as part of it.
        /// </summary>
        public EffectItem EmbedEffect;

        [DefaultValue(1D)]
        public double ZoomRatio = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneItem"/> class.
        /// </summary>
        public SceneItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="SceneItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a placeholder item.
    /// </summary>
    public class PlaceholderItem : SourceItem
    {
        /// <summary>
        /// Version for <see cref="PlaceholderItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 1;

        public string FullPath;

        public string DefaultFullName;
        public int AssetIndex;
        /// <summary>
        /// ProxyItem is typed as the abstract VisualItem; XmlSerializer can only write and read a
        /// concrete subclass here if that type is known to the serializer.
        /// </summary>
        public VisualItem ProxyItem;

        [DefaultValue(1D)]
        public double ZoomRatio = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderItem"/> class.
        /// </summary>
        public PlaceholderItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="PlaceholderItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a image item.
    /// </summary>
    /// <seealso cref="SelleVan.Editing.Serialization.SourceItem" />
    public class ImageItem : SourceItem
    {
        /// <summary>
        /// Version for <see cref="ImageItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;

        /// <summary>
        /// The full path of an image file.
        /// </summary>
        public string FullPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageItem"/> class.
        /// </summary>
        public ImageItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="ImageItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a base class for audio and video item.
    /// </summary>
    /// <seealso cref="SelleVan.Editing.Serialization.SourceItem" />
    public abstract class AVFileItem : SourceItem
    {
        /// <summary>
        /// The full path of an audio or video file.
        /// </summary>
        public string FullPath;

        /// <summary>
        /// A ratio of 1 means the clip plays at its natural length and is not written to the file.
        /// </summary>
        [DefaultValue(1D)]
        public double ZoomRatio = 1;
    }

    /// <summary>
    /// Defines an audio item.
    /// </summary>
    public class AudioItem : AVFileItem
    {
        /// <summary>
        /// Version for <see cref="AudioItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;

        /// <summary>
        /// Markers in the track of the audio item when the beats of a music item is detected.
        /// </summary>
        public BeatMarker[] BeatMarkers;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioItem"/> class.
        /// </summary>
        public AudioItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="AudioItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Defines a video item.
    /// </summary>
    public class VideoItem : AVFileItem
    {
        /// <summary>
        /// Version for <see cref="VideoItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;

        /// <summary>
        /// Gets the position of which frame is set to the thumbnail of the video item.
        /// </summary>
        [DefaultValue(0)]
        public long ThumbnailPos;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoItem"/> class.
        /// </summary>
        public VideoItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="VideoItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Define a composite item.
    /// </summary>
    public class CompositeItem : SourceItem
    {
        /// <summary>
        /// Version for <see cref="CompositeItem"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 1;

        /// <summary>
        /// The full path of the thumbnail for the composite item in the library.
        /// </summary>
        public string Thumbnail;

        /// <summary>
        /// Frame position used for the thumbnail; zero is the default and is not written.
        /// </summary>
        [DefaultValue(0)]
        public long ThumbnailPos;

        /// <summary>
        ///  The reference for the nested visual items in this source item.
        /// </summary>
        [XmlArray("NestedItemsTable"), XmlArrayItem("LayerItems")]
        public VisualItem[][] NestedItems;

        [DefaultValue(1D)]
        public double ZoomRatio = 1;

        /// <summary>
        /// Flag for color space. True for RGBA; false for RGB.
        /// </summary>
        [DefaultValue(true)]
        public bool UseAlphaColorSpace = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeItem"/> class.
        /// </summary>
        public CompositeItem()
        {
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="CompositeItem"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    #endregion

    #region MarkerItem

    /// <summary>
    /// Represents the in and out markers for a clip of an item.
    /// </summary>
    public class ClipMarker : SerializableObject
    {
        /// <summary>
        /// Version for <see cref="ClipMarker"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;

        /// <summary>
        /// Gets or sets the type of the <see cref="ClipMarker"/>.
        /// </summary>
        /// <value>
        /// The type of the marker.
        /// </value>
        public ClipMarkerType MarkerType { get; set; }

        /// <summary>
        /// Gets or sets the start time of the <see cref="ClipMarker"/>. Unit: byte.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public double Position { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipMarker"/> class.
        /// </summary>
        public ClipMarker()
        {
            // Markers get ids from the same counter as items.
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="ClipMarker"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }

    /// <summary>
    /// Represents a marker of audio item when the music beat changed.
    /// </summary>
    public class BeatMarker : SerializableObject
    {
        /// <summary>
        /// Version for <see cref="BeatMarker"/> definition in order to keep backward compatibility.
        /// </summary>
        private const int DEFINITIONVERSION = 2;

        /// <summary>
        /// Gets or sets the start time of the <see cref="BeatMarker"/>. Unit: byte.
        /// </summary>
        public double Position { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BeatMarker"/> class.
        /// </summary>
        public BeatMarker()
        {
            // Position is a double while item times are long; both are in the same unit.
            this.Id = IDProvider.NewID();
            this.Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Gets the definition version of the <see cref="BeatMarker"/>, which will used in <see cref="SerializableObject.Deserialize(XmlNode)"/>.
        /// </summary>
        [XmlIgnore]
        public override int DefinitionVersion
        {
            get
            {
                return DEFINITIONVERSION;
            }
        }
    }
    #endregion
}
