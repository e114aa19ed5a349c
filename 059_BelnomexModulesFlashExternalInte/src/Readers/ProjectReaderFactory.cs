/*
 * Parses a project document once and chooses a reader by testing the root. It first checks for
 * native roots in the calendar, gifting, greeting card, photobook and poster namespaces. Then it
 * checks for recovery documents whose object/project element carries an asx3m:type class name. If
 * neither matches, it falls back to NoProjectReader. The first test that matches wins, so the
 * order of the checks decides the result. The chosen reader gets the raw string together with the
 * parsed XmlDocument and the namespace manager, so readers can run XPath queries without parsing
 * again.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public static class ProjectReaderFactory
    {
        /// <summary>
        /// These strings are namespace URIs that root elements must carry; the prefixes registered
        /// below belong only to these XPath queries and need not match prefixes written in the
        /// document.
        /// </summary>
        const string calendarNamespace = "Belnomex.Calendar.Model";
        const string collageNamespace = "Belnomex.Modules.Model.Collage";
        const string giftingNamespace = "Belnomex.Gifting.Model";
        const string greetingCardNamespace = "Belnomex.GreetingCard.Model";
        const string modelNamespace = "Belnomex.Modules.Model";
        const string orderNamespace = "Belnomex.ClipProducer.Factories.Contract.OrderRequest";
        const string photobookNamespace = "Belnomex.Photobook.Model";
        const string posterNamespace = "Belnomex.Poster.Model";

        /// <summary>
        /// URI of the namespace that the type attributes in recovery documents must use for the
        /// asx3m:type tests to match.
        /// </summary>
        const string Asx3mNamespace = "hr.binaria.asx3m";

        [CLSCompliant(false)]
        public static IProjectReader Create(string document)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // Malformed text makes LoadXml throw XmlException, so no reader is returned in that
            // case.
            xmlDocument.LoadXml(document);

            // The manager shares the document's name table and is passed to every reader, so their
            // queries can use the same prefixes.
            XmlNamespaceManager xmlNs = new XmlNamespaceManager(xmlDocument.NameTable);
            xmlNs.AddNamespace("calendar", calendarNamespace);
            xmlNs.AddNamespace("collage", collageNamespace);
            xmlNs.AddNamespace("gifting", giftingNamespace);
            xmlNs.AddNamespace("greetingCard", greetingCardNamespace);
            xmlNs.AddNamespace("model", modelNamespace);
            xmlNs.AddNamespace("order", orderNamespace);
            xmlNs.AddNamespace("photobook", photobookNamespace); 
            xmlNs.AddNamespace("poster", posterNamespace); 
            xmlNs.AddNamespace("asx3m", Asx3mNamespace);

            // Queries run from the document node, so each native test matches only the root
            // element; for example, a desktopCalendar nested deeper is not found.
            if (xmlDocument.SelectSingleNode("calendar:desktopCalendar", xmlNs) != null)
            {
                return new DesktopCalendarProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("calendar:fullSheetWallMountCalendar", xmlNs) != null)
            {
                return new FullSheetWallMountCalendarProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("calendar:posterCalendar", xmlNs) != null)
            {
                return new PosterCalendarProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("calendar:wallMountCalendar", xmlNs) != null)
            {
                return new WallMountCalendarProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("gifting:gift", xmlNs) != null)
            {
                return new GiftingProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("greetingCard:greetingCard", xmlNs) != null)
            {
                return new GreetingCardProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("photobook:photobook", xmlNs) != null)
            {
                return new PhotobookProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("poster:poster", xmlNs) != null)
            {
                return new PosterProjectReader(document, xmlDocument, xmlNs);
            }

            // Recovery tests need an unprefixed object root with a project child whose asx3m:type
            // equals the class string exactly, including case.
            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.calendar.model.vo.DesktopCalendarVO']", xmlNs) != null)
            {
                return new DesktopCalendarRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.calendar.model.vo.FullSheetWallMountCalendarVO']", xmlNs) != null)
            {
                return new FullSheetWallMountCalendarRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.calendar.model.vo.PosterCalendarVO']", xmlNs) != null)
            {
                return new PosterCalendarRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.calendar.model.vo.WallMountCalendarVO']", xmlNs) != null)
            {
                return new WallMountCalendarRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.greetingCard.model.vo.GreetingCardVO']", xmlNs) != null)
            {
                return new GreetingCardRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.gifting.model.vo.GiftVO']", xmlNs) != null)
            {
                return new GiftingRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.photobook.model.vo.PhotobookVO']", xmlNs) != null)
            {
                return new PhotobookRecoveryProjectReader(document, xmlDocument, xmlNs);
            }

            if (xmlDocument.SelectSingleNode("object/project[@asx3m:type='ca.belnomex.poster.model.vo.PosterVO']", xmlNs) != null)
            {
                return new PosterRecoveryProjectReader(document, xmlDocument, xmlNs);
            }
            
            // Any other well-formed XML, such as a document with an unknown root, gets a
            // NoProjectReader holding the raw text.
            return new NoProjectReader(document);
        }
    }
}
