/*
 * Checks that ProjectReaderFactory.Create chooses a reader type from the XML text it receives, and
 * that each reader reports product id, PLU, theme, quantity, page count and photo lists. Saved
 * photobooks, recovered photobooks marked with asx3m type attributes, a wall calendar, an unknown
 * root and malformed XML are fed in as inline strings. No test shares state with another.
 */
using System.Xml;
using Belnomex.Modules.Flash.ExternalInterface.Readers;
using Xunit;

namespace Belnomex.Modules.Flash.ExternalInterface.Tests
{
    public class ProjectReaderTests
    {
        [Fact]
        public void SavedPhotobookIsReadThroughItsReader()
        {
            // The state repeats a.jpg, and the pages hold a {library} name and an empty name. The
            // assertions below require page photos without duplicates and without those two
            // entries, with a.jpg ahead of bg.jpg even though bg.jpg appears first.
            const string document =
                "<photobook xmlns='Belnomex.Photobook.Model' xmlns:c='Belnomex.Modules.Model.Collage' xmlns:m='Belnomex.Modules.Model' productId='PB20' plu='123' quantity='3'>" +
                "<state themeUrl='themes/blue.xml'><m:photo>a.jpg</m:photo><m:photo>a.jpg</m:photo><m:photo>b.jpg</m:photo></state>" +
                "<page><c:backgroundElement fileName='bg.jpg'/><c:photoElement fileName='a.jpg'/></page>" +
                "<page><c:photoElement fileName='{library}frame.png'/><c:photoElement fileName='a.jpg'/><c:photoElement fileName=''/></page>" +
                "</photobook>";

            var reader = Assert.IsType<PhotobookProjectReader>(ProjectReaderFactory.Create(document));

            // The reader keeps the exact text it was created from.
            Assert.Equal(document, reader.Document);
            Assert.Equal("PB20", reader.ProductId);
            Assert.Equal("123", reader.ProductPlu);
            Assert.Equal("themes/blue.xml", reader.ThemeUrl);
            // The quantity attribute '3' comes back as the unsigned value 3u.
            Assert.Equal(3u, reader.Quantity);
            Assert.Equal(2, reader.Pages);
            Assert.Equal(new[] { "a.jpg", "bg.jpg" }, reader.Photos);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, reader.AutofillPhotos);
        }

        [Fact]
        public void RecoveredPhotobookIsReadByItsTypeAttribute()
        {
            // The state list mixes a string item with an int item, and only the string reaches
            // AutofillPhotos. The item typed 'other' is not counted as a page, and the {resources}
            // background is left out of Photos.
            const string document =
                "<object xmlns:asx3m='hr.binaria.asx3m'><project asx3m:type='ca.belnomex.photobook.model.vo.PhotobookVO' productId='PB30'>" +
                "<state themeUrl='t.xml'><list><item asx3m:type='string'>x.jpg</item><item asx3m:type='int'>4</item></list></state>" +
                "<pageList><pages>" +
                "<item asx3m:type='ca.belnomex.photobook.model.vo.PhotobookPageVO'><item asx3m:type='ca.belnomex.module.model.vo.module.collage.PhotoElementVO' fileName='x.jpg'/></item>" +
                "<item asx3m:type='ca.belnomex.photobook.model.vo.PhotobookPageVO'><backgroundElement asx3m:type='ca.belnomex.module.model.vo.module.collage.BackgroundElementVO' fileName='{resources}bg.jpg'/></item>" +
                "<item asx3m:type='other'/>" +
                "</pages></pageList></project></object>";

            var reader = Assert.IsType<PhotobookRecoveryProjectReader>(ProjectReaderFactory.Create(document));

            Assert.Equal("PB30", reader.ProductId);
            Assert.Equal("t.xml", reader.ThemeUrl);
            // With no quantity attribute, the expected quantity is 1.
            Assert.Equal(1u, reader.Quantity);
            Assert.Equal(2, reader.Pages);
            Assert.Equal(new[] { "x.jpg" }, reader.Photos);
            Assert.Equal(new[] { "x.jpg" }, reader.AutofillPhotos);
        }

        [Fact]
        public void RecoveredPhotobookGivesItsPagesThroughThePageReader()
        {
            const string document =
                "<object xmlns:asx3m='hr.binaria.asx3m'><project asx3m:type='ca.belnomex.photobook.model.vo.PhotobookVO'>" +
                "<pageList><pages>" +
                "<item asx3m:type='ca.belnomex.photobook.model.vo.PhotobookPageVO'/><item asx3m:type='ca.belnomex.photobook.model.vo.PhotobookPageVO'/>" +
                "</pages></pageList></project></object>";

            // Only the page-reader interface is checked here, so any reader type that counts the
            // two empty page items passes.
            var reader = Assert.IsAssignableFrom<IProjectPageReader>(ProjectReaderFactory.Create(document));

            Assert.Equal(2, reader.Pages);
        }

        [Fact]
        public void CalendarPhotosMergeProjectAndDayCellsAndPagesCountMonths()
        {
            // Photos come from both the collage photo elements and the plain photo day cells, and
            // cover.jpg, which appears twice, is expected once. Each month counts as one page.
            const string document =
                "<wallMountCalendar xmlns='Belnomex.Calendar.Model' xmlns:c='Belnomex.Modules.Model.Collage'>" +
                "<month><c:photoElement fileName='cover.jpg'/><photo fileName='day1.jpg'/></month>" +
                "<month><photo fileName='cover.jpg'/></month></wallMountCalendar>";

            var reader = Assert.IsType<WallMountCalendarProjectReader>(ProjectReaderFactory.Create(document));

            Assert.Equal(2, reader.Pages);
            Assert.Equal(new[] { "cover.jpg", "day1.jpg" }, reader.Photos);
            // A calendar has no autofill list, so the value is null rather than empty.
            Assert.Null(reader.AutofillPhotos);
        }

        [Fact]
        public void UnknownDocumentGetsNoProjectReaderAndMalformedXmlThrows()
        {
            // A photobook root without its namespace is not recognised, and the fallback reader
            // keeps the document with no product id.
            var reader = Assert.IsType<NoProjectReader>(ProjectReaderFactory.Create("<photobook/>"));
            Assert.Equal("<photobook/>", reader.Document);
            Assert.Null(reader.ProductId);

            // An unclosed element raises XmlException rather than producing a fallback reader.
            Assert.Throws<XmlException>(() => ProjectReaderFactory.Create("<photobook>"));
        }
    }
}
