/*
 * Tests how pictures are handed over from a calling program. An ImportedCollectionFileInfo is
 * saved to XML, its path is passed to CommandLineParser after -icf, and the file the parser names
 * is loaded back. xUnit builds a new instance for every test, so the constructor and Dispose give
 * each test its own temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CalmeVan.helper;
using CalmeVan.Models;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// Pictures handed over by another program: "-icf" and the collection file it names.
    /// </summary>
    public class CallingProgramImportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calmevan-icf-" + Guid.NewGuid().ToString("N"));

        public CallingProgramImportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CollectionFileWrittenForAnotherProgramIsReadBackFromItsCommandLine()
        {
            string fileName = Path.Combine(folder, "list.xml");
            // Every field that is read back or looked up by element name below is set here, and
            // ContentFolder is left unset.
            ImportedCollectionFileInfo.Save(new ImportedCollectionFileInfo
            {
                CallingProgramInfo = new CallingProgramInfo
                {
                    LaunchPathOrUri = @"C:\Apps\Caller.exe",
                    Platform = CallingProgramPlatform.Desktop,
                    Version = "1.0.0.1",
                    ProgramName = "Caller",
                    AllowToDelete = true
                },
                ImportedFileList = new List<ImportedFile> { new ImportedFile { FilePath = @"C:\Temp\photo_1.jpg", AllowToDelete = true } }
            }, fileName);

            var parser = new CommandLineParser();
            // Parse returns true when the arguments name a collection file, and it exposes that
            // path unchanged.
            Assert.True(parser.Parse(new List<string> { "-icf", fileName }));
            Assert.Equal(fileName, parser.ImportedCollectionFilePath);

            var loaded = ImportedCollectionFileInfo.Load(parser.ImportedCollectionFilePath);
            Assert.Equal(@"C:\Temp\photo_1.jpg", loaded.ImportedFileList.Single().FilePath);
            Assert.True(loaded.CallingProgramInfo.AllowToDelete);
            Assert.Equal(CallingProgramPlatform.Desktop, loaded.CallingProgramInfo.Platform);
            Assert.Equal(@"C:\Apps\Caller.exe", loaded.CallingProgramInfo.LaunchPathOrUri);
            // An unset ContentFolder stays null after the round trip.
            Assert.Null(loaded.CallingProgramInfo.ContentFolder);

            // The element names other programs read (032 reads the file by these names).
            var doc = new XmlDocument();
            doc.Load(fileName);
            Assert.Equal("ImportedCollectionFileInfo", doc.DocumentElement.Name);
            // The element path must stay exactly as written for other programs to find the file
            // list.
            Assert.Equal(@"C:\Temp\photo_1.jpg", doc.SelectSingleNode("/ImportedCollectionFileInfo/ImportedFileList/ImportedFile/FilePath").InnerText);
            // Booleans are written as lowercase true.
            Assert.Equal("true", doc.SelectSingleNode("/ImportedCollectionFileInfo/CallingProgramInfo/AllowToDelete").InnerText);
        }

        [Fact]
        public void CommandLinesWithoutACollectionFileAreRefused()
        {
            Assert.False(new CommandLineParser().Parse(new List<string> { @"C:\Photos\a.jpg", @"C:\Photos\b.jpg" }));
            // The switch alone, with no path after it, is refused too.
            Assert.False(new CommandLineParser().Parse(new List<string> { "-icf" }));
        }

        [Fact]
        public void AMissingOrForeignCollectionFileReadsAsNone()
        {
            Assert.Null(ImportedCollectionFileInfo.Load(Path.Combine(folder, "absent.xml")));
            string foreign = Path.Combine(folder, "other.xml");
            File.WriteAllText(foreign, "<Settings><ShowMode>1</ShowMode></Settings>");
            // A file whose root is not ImportedCollectionFileInfo also loads as null rather than
            // throwing.
            Assert.Null(ImportedCollectionFileInfo.Load(foreign));
        }
    }
}
