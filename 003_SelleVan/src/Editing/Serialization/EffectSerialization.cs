/*
 * XML shapes for stored effect settings, read and written by XmlSerializer. Each property value is
 * one FXProperty subclass that holds its own value fields, while the name, the kind and the
 * interpolation sit in the base. EffectProperty keeps these values as one array in property order,
 * and KeyFrameProperty adds the keyframe position. A field equal to its DefaultValue is left out
 * of the XML, and the field initializer gives that same value back when the XML is read.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace SelleVan.Editing.Serialization
{
    /// <summary>
    /// XmlInclude tells XmlSerializer every subclass it may meet where an FXProperty is declared. A
    /// new subclass must be added here and also to the XmlArrayItem list on
    /// EffectProperty.Properties.
    /// </summary>
    [XmlInclude(typeof(FXPropertyBool)), XmlInclude(typeof(FXPropertyColor)), XmlInclude(typeof(FXPropertyDouble)),
     XmlInclude(typeof(FXPropertyEnum)), XmlInclude(typeof(FXPropertyFrame)), XmlInclude(typeof(FXPropertyLong)),
     XmlInclude(typeof(FXPropertyPosition)), XmlInclude(typeof(FXPropertyScale)), XmlInclude(typeof(FXPropertyText)),
     XmlInclude(typeof(FXPropertySpeed))]
    public abstract class FXProperty
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public FXPropertyType Type;

        [DefaultValue(InterpolateMethod.Linear)]
        public InterpolateMethod InterpolateMethod = InterpolateMethod.Linear;
    }

    public class FXPropertyBool : FXProperty
    {
        public bool Value;
    }

    public class FXPropertyColor : FXProperty
    {
        public uint Value;
    }

    public class FXPropertyDouble : FXProperty
    {
        public double Value;
    }

    public class FXPropertyEnum : FXProperty
    {
        public int Value;
    }

    public class FXPropertyFrame : FXProperty
    {
        public string Value;
    }

    public class FXPropertyLong : FXProperty
    {
        public int Value;
    }

    public class FXPropertyPosition : FXProperty
    {
        public double ValueX;

        public double ValueY;
    }

    public class FXPropertyScale : FXProperty
    {
        [DefaultValue(true)]
        public bool IsProportion = true;

        public double Horizontal;

        public double Vertical;
    }

    /// <summary>
    /// Text properties are kept by the text item itself; the entry only holds the slot.
    /// </summary>
    public class FXPropertyText : FXProperty
    {
    }

    public class FXPropertySpeed : FXProperty
    {
        public SelleVan.Common.TrackOperateMode FillMode;

        public SelleVan.Common.LinkedAudioBehavior LinkedAudioBehavior;
    }
}

namespace SelleVan.Editing
{
    /// <summary>
    /// The stored settings of an effect: its interpolation and one entry per property, in the
    /// order of the effect's property set.
    /// </summary>
    public class EffectProperty
    {
        [DefaultValue(InterpolateMethod.Linear)]
        public InterpolateMethod InterpolateMethod = InterpolateMethod.Linear;

        /// <summary>
        /// Each array entry is written as an element named after its subclass, so a reader picks
        /// the type from the element name.
        /// </summary>
        [XmlArrayItem(typeof(Serialization.FXPropertyBool)), XmlArrayItem(typeof(Serialization.FXPropertyColor)), XmlArrayItem(typeof(Serialization.FXPropertyDouble)),
         XmlArrayItem(typeof(Serialization.FXPropertyEnum)), XmlArrayItem(typeof(Serialization.FXPropertyFrame)), XmlArrayItem(typeof(Serialization.FXPropertyLong)),
         XmlArrayItem(typeof(Serialization.FXPropertyPosition)), XmlArrayItem(typeof(Serialization.FXPropertyScale)), XmlArrayItem(typeof(Serialization.FXPropertyText)),
         XmlArrayItem(typeof(Serialization.FXPropertySpeed))]
        public Serialization.FXProperty[] Properties;
    }

    /// <summary>
    /// One keyframe: the effect's settings at a position counted from the effect's start.
    /// </summary>
    public class KeyFrameProperty : EffectProperty
    {
        /// <summary>
        /// Written as an attribute, so the position sits on the keyframe element next to its
        /// property list.
        /// </summary>
        [XmlAttribute]
        public long Position;
    }
}
