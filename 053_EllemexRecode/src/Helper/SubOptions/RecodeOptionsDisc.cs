/*
 * Holds the disc-burning preferences, gives them their starting values in the constructor and
 * round-trips them through the attributes of one XML element. XmlSerialize writes every property
 * under its own name as an attribute of a new element named by the caller. XmlDeserialize reads
 * those same names back, so the two methods must be kept in step when a property is added or
 * renamed.
 */
using System.Xml.Linq;

using Ellemex.Recode.Utilities;

namespace Ellemex.Recode.Helper.SubOptions
{
 public class RecodeOptionsDisc
    {
        public string DefaultDiscLabel { get; set; }
        public bool EjectDiscAfterBurning { get; set; }
        public bool OfferToSaveLogFileAfterBurning { get; set; }
        public bool Allow16BitUnicodeForDiscLabel { get; set; }
        public bool RemovePUOPs { get; set; }
        public bool RemoveLayerBreak { get; set; }

        /// <summary>
        /// OfferToSaveLogFileAfterBurning is not assigned here and so starts false, while the other
        /// four bools start true.
        /// </summary>
        public RecodeOptionsDisc()
        {
            DefaultDiscLabel = "Ellemex Recode";
            Allow16BitUnicodeForDiscLabel = true;
            RemovePUOPs = true;
            RemoveLayerBreak = true;
            EjectDiscAfterBurning = true;
        }

        /// <summary>
        /// The label goes through XmlDoc.CreateStringAttribute, while the five bools become plain
        /// XAttribute values.
        /// </summary>
        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                XmlDoc.CreateStringAttribute("DefaultDiscLabel",DefaultDiscLabel),
                                new XAttribute("EjectDiscAfterBurning", EjectDiscAfterBurning),
                                new XAttribute("OfferToSaveLogFileAfterBurning", OfferToSaveLogFileAfterBurning),
                                new XAttribute("Allow16BitUnicodeForDiscLabel", Allow16BitUnicodeForDiscLabel),
                                new XAttribute("RemovePUOPs", RemovePUOPs),
                                new XAttribute("RemoveLayerBreak", RemoveLayerBreak) 
                                );
        }

        /// <summary>
        /// A null element leaves every property unchanged. Each read passes the property's current
        /// value as the fallback argument, so an attribute missing from an older settings file
        /// keeps the constructor default instead of being reset.
        /// </summary>
        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                DefaultDiscLabel = xmlElement.GetAttribute("DefaultDiscLabel", DefaultDiscLabel);
                EjectDiscAfterBurning = xmlElement.GetBoolAttribute("EjectDiscAfterBurning", EjectDiscAfterBurning);
                OfferToSaveLogFileAfterBurning = xmlElement.GetBoolAttribute("OfferToSaveLogFileAfterBurning", OfferToSaveLogFileAfterBurning);
                Allow16BitUnicodeForDiscLabel = xmlElement.GetBoolAttribute("Allow16BitUnicodeForDiscLabel", Allow16BitUnicodeForDiscLabel);
                RemovePUOPs = xmlElement.GetBoolAttribute("RemovePUOPs", RemovePUOPs);
                RemoveLayerBreak = xmlElement.GetBoolAttribute("RemoveLayerBreak", RemoveLayerBreak);
            }
        }
    }
}
