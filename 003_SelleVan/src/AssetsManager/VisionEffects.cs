/*
 * Reads an effect pack from an XML file into objects. CustomEffects opens the file and passes the
 * root element to EffectGroup, which reads the pack's MetaInfo and turns each Effect element into
 * a CustomEffect; each CustomEffect reads its thumbnail, property set and category. Every child is
 * read through ReadSubtree, and the subtree is then closed, which moves the parent reader to the
 * child's end, so each level handles only its direct children. Effects look up their category and
 * localized name through the parent group's MetaInfo, so the MetaInfo element must come before the
 * effects in the file. Any exception while reading makes ReadEffectsFrom return null for the whole
 * pack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A list of effect properties read from the Property children of one element; other child
    /// elements are skipped.
    /// </summary>
    public sealed class CustomEffectPropertySet : List<EffectProperty>, IXmlDeserializeble, IXmlNodeTree
    {
        public IXmlNodeTree Parent { get; set; }

        public void ReadXml(XmlReader reader)
        {
            // The first Read moves onto the subtree's own element, so the loop below starts at its
            // children.
            if (reader == null || !reader.Read())
            {
                return;
            }
            while (reader.Read())
            {
                if (XmlNodeType.Element == reader.NodeType)
                {
                    // Closing this subtree leaves the parent reader at the end of the child, so
                    // the child's nested elements never reach this loop.
                    XmlReader subtree = reader.ReadSubtree();
                    if (subtree != null)
                    {
                        if (reader.Name == "Property")
                        {
                            EffectProperty ep = new EffectProperty();
                            ep.ReadXml(subtree);
                            Add(ep);
                        }

                        subtree.Close();
                    }
                }
            }
        }

    }
    /// <summary>
    /// One effect of a pack, filled by ReadXml and read-only to other classes. Parent must be set
    /// to the owning EffectGroup before ReadXml, or the category and name-localization lookups are
    /// skipped.
    /// </summary>
    public sealed class CustomEffect : IXmlDeserializeble, IXmlNodeTree
    {
        public IXmlNodeTree Parent { get; set; }
        public string Name { get; private set; }
        public Guid Guid { get; private set; }
        public string SubId { get; private set; }
        public EffectThumbnail Thumbnail { get; private set; }
        public CustomEffectPropertySet Properties { get; private set; }
        public string Category { get; private set; }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null || !reader.Read())
            {
                return;
            }
            // A name is read only when there is no textid attribute; when one is present, Name
            // stays null here.
            if (string.IsNullOrEmpty(reader.GetAttribute("textid")))
            {
                this.Name = reader.GetAttribute("name");
                // The name is localized only when this pack's MetaInfo named a LocalizationFile; the
                // lookup uses the localizer read last, which is this pack's, as each group's MetaInfo
                // is read just before its effects.
                EffectGroup group = this.Parent as EffectGroup;
                if (group != null && group.MetaInfo != null && group.MetaInfo.LocalizationFile != null)
                {
                    this.Name = MetaInfo.GetLocalizeString(this.Name);
                }
            }
            // A missing or malformed guid attribute makes the Guid constructor throw, which drops
            // the whole pack in ReadEffectsFrom.
            this.Guid = new Guid(reader.GetAttribute("guid"));
            this.SubId = reader.GetAttribute("subid");

            while (reader.Read())
            {
                if (XmlNodeType.Element == reader.NodeType)
                {
                    XmlReader subtree = reader.ReadSubtree();
                    if (subtree != null)
                    {
                        switch (reader.Name)
                        {
                            case "Thumbnail":
                                this.Thumbnail = new EffectThumbnail();
                                this.Thumbnail.ReadXml(subtree);
                                break;
                            case "Properties":
                                this.Properties = new CustomEffectPropertySet();
                                this.Properties.ReadXml(subtree);
                                break;
                            case "Category":
                                if (subtree.Read())
                                {
                                    // The index is one-based: index 1 selects Categories[0]. A
                                    // missing or non-numeric index makes int.Parse throw, and the
                                    // pack is dropped. Without a parent group or MetaInfo,
                                    // Category stays null.
                                    int index = int.Parse(subtree.GetAttribute("index"), CultureInfo.InvariantCulture);
                                    EffectGroup parent = this.Parent as EffectGroup;
                                    if (parent != null)
                                    {
                                        if (parent.MetaInfo != null)
                                        {
                                            MetaInfo mInfo = parent.MetaInfo;
                                            if (mInfo.Categories != null)
                                            {
                                                Category = mInfo.Categories[index - 1];
                                            }
                                        }
                                    }
                                }
                                break;

                        }

                        subtree.Close();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The contents of one pack file: its name, the URI it was read from, its MetaInfo and its
    /// effects in file order.
    /// </summary>
    public sealed class EffectGroup : IXmlDeserializeble, IXmlNodeTree
    {
        public IXmlNodeTree Parent { get; set; }
        public string Name { get; private set; }
        public string SourceUri { get; private set; }
        public MetaInfo MetaInfo { get; private set; }
        public IList<CustomEffect> CustomEffects { get; private set; }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null || !reader.Read())
            {
                return;
            }
            this.Name = reader.GetAttribute("name");
            this.SourceUri = reader.BaseURI;

            // The list is created before any child is read, so once ReadXml gets past its first
            // Read, CustomEffects is never null, even for a pack without effects.
            this.CustomEffects = new List<CustomEffect>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    XmlReader subtree = reader.ReadSubtree();
                    if (subtree != null)
                    {
                        switch (reader.Name)
                        {
                            case "MetaInfo":
                                this.MetaInfo = new MetaInfo();
                                this.MetaInfo.ReadXml(subtree);
                                break;
                            case "Effect":
                                CustomEffect ce = new CustomEffect();
                                // Parent is set before ReadXml because the effect reads the
                                // group's MetaInfo while it is being parsed.
                                ce.Parent = this;
                                ce.ReadXml(subtree);
                                this.CustomEffects.Add(ce);
                                break;
                        }

                        subtree.Close();
                    }
                }
            }
        }
    }
    public class CustomEffects
    {
        public EffectGroup ReadEffectsFrom(string path)
        {
            EffectGroup group = null;
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(path);
                // With no resolver, external references such as DTDs are not fetched while the
                // file is read.
                reader.XmlResolver = null;
                group = new EffectGroup();
                // MoveToContent skips the declaration, comments and whitespace. A file whose
                // content does not start with an element yields an empty group rather than null.
                if (reader.MoveToContent() == XmlNodeType.Element)
                {
                    XmlReader subTree = reader.ReadSubtree();
                    if (subTree != null)
                    {
                        group.ReadXml(subTree);
                        subTree.Close();
                    }
                }
                return group;
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
                return null;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
    }
}
