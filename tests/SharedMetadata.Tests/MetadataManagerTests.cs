/*
 * Exercises MetadataManager's tag and settings stores and its reads from a media catalogue, all
 * under a per-test XDG_DATA_HOME. NewFile writes files with fixed content and a fixed write time,
 * because tags are keyed to a file's name, size and modification time. Catalogue creates the
 * SQLite tables and rows the face and place queries read, at the path the manager opens. The
 * environment variable is saved in the constructor and restored in Dispose, and xUnit runs tests
 * within one class sequentially.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace SharedMetadata.Tests
{
    // The manager finds its stores under LocalApplicationData, which Mono takes from XDG_DATA_HOME:
    // each test points it at a fresh temporary folder. The variable is process-wide, so the tests
    // of this class run one at a time.
    public class MetadataManagerTests : IDisposable
    {
        private readonly String root;
        private readonly String previous;

        public MetadataManagerTests()
        {
            this.root = Path.Combine(Path.GetTempPath(), "sm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.root);
            // Restoring the saved value in Dispose puts the variable back as it was; a null value
            // removes it again.
            this.previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.previous);
        }

        private String NewFile(String name, String content)
        {
            String path = Path.Combine(this.root, name);
            File.WriteAllText(path, content);
            // A fixed UTC write time makes the Modification string in the tag list predictable.
            File.SetLastWriteTimeUtc(path, new DateTime(2024, 1, 31, 14, 5, 9, DateTimeKind.Utc));
            return path;
        }

        /// <summary>
        /// Drains the non-generic enumerator into a list of strings so tags can be compared with
        /// Assert.Equal.
        /// </summary>
        private static List<String> Tags(ITag tag)
        {
            List<String> list = new List<String>();
            IEnumerator e = tag.GetTags();
            while (e.MoveNext())
            {
                list.Add((String)e.Current);
            }
            return list;
        }

        [Fact]
        public void TagsRoundTripPerTypeAndAcrossFiles()
        {
            String a = this.NewFile("a.jpg", "aaa");
            String b = this.NewFile("b.jpg", "bbbb");
            MetadataManager manager = new MetadataManager();

            // Tags are stored per file and per type. The second "AI" update for a.jpg replaces
            // cat,sofa with cat and leaves its "User" tags alone, and a type with no tags returns
            // null instead of an empty list.
            Assert.True(manager.UpdateTag(a, "AI", new Tag("cat", "sofa")));
            Assert.True(manager.UpdateTag(a, "User", new Tag("home")));
            Assert.True(manager.UpdateTag(b, "AI", new Tag("dog")));
            // A second update replaces the list of that type only.
            Assert.True(manager.UpdateTag(a, "AI", new Tag("cat")));

            Assert.Equal(new[] { "cat" }, Tags(manager.GetTag(a, "AI")));
            Assert.Equal(new[] { "home" }, Tags(manager.GetTag(a, "User")));
            Assert.Equal(new[] { "dog" }, Tags(manager.GetTag(b, "AI")));
            Assert.Null(manager.GetTag(b, "User"));

            int count;
            IEnumerator all = manager.GetAllTags("AI", out count);
            Assert.Equal(2, count);
            List<String> seen = new List<String>();
            while (all.MoveNext())
            {
                ITag2 tag = (ITag2)all.Current;
                // Each entry carries the file name, its byte size ("aaa" is 3, "bbbb" is 4) and
                // its write time formatted as year-month-day and 24-hour time to the second.
                seen.Add(tag.Name + "|" + tag.Size + "|" + tag.Modification + "|" + String.Join(",", Tags(tag)));
            }
            Assert.Contains("a.jpg|3|2024-01-31 14:05:09|cat", seen);
            Assert.Contains("b.jpg|4|2024-01-31 14:05:09|dog", seen);
        }

        [Fact]
        public void ASecondStoreOverTheSameFileWorksWhileTheFirstIsOpen()
        {
            String a = this.NewFile("a.jpg", "aaa");
            MetadataManager first = new MetadataManager();
            Assert.True(first.UpdateTag(a, "AI", new Tag("cat")));

            // BraveRex makes a store for each tagging run and keeps the earlier ones open.
            MetadataManager second = new MetadataManager();
            Assert.True(second.UpdateTag(a, "User", new Tag("home")));
            Assert.Equal(new[] { "cat" }, Tags(second.GetTag(a, "AI")));
            Assert.Equal(new[] { "home" }, Tags(first.GetTag(a, "User")));
        }

        [Fact]
        public void TagsAreBoundToNameSizeAndTimeAndNeedAnExistingFile()
        {
            String a = this.NewFile("a.jpg", "aaa");
            MetadataManager manager = new MetadataManager();
            Assert.True(manager.UpdateTag(a, "AI", new Tag("cat")));

            // Changing only the write time makes the stored tags no longer match the file. A path
            // that does not exist can be neither tagged nor read.
            File.SetLastWriteTimeUtc(a, new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc));
            Assert.Null(manager.GetTag(a, "AI"));

            String missing = Path.Combine(this.root, "missing.jpg");
            Assert.False(manager.UpdateTag(missing, "AI", new Tag("x")));
            Assert.Null(manager.GetTag(missing, "AI"));
        }

        [Fact]
        public void SettingsRoundTripAndUpdateByKey()
        {
            MetadataManager manager = new MetadataManager();
            Assert.Null(manager.GetSetting("lang"));

            // Setting the same key again replaces its value instead of adding a second row.
            Assert.True(manager.SetSetting("lang", "en"));
            Assert.True(manager.SetSetting("theme", "dark"));
            Assert.True(manager.SetSetting("lang", "de"));

            Assert.Equal("de", manager.GetSetting("lang"));
            Assert.Equal("dark", manager.GetSetting("theme"));
        }

        // The catalogue belongs to the media library; the test lays the tables the queries read,
        // at the path the manager names (on Linux the backslash is part of the file name).
        private void Catalogue(params String[] inserts)
        {
            // Drive 1 and Folder 1 are inserted up front so that File rows with folder 1 join
            // through to a drive. File rows hold the name without its extension, the extension
            // with its dot, the size, the write time as text and the position.
            String path = Path.Combine(this.root, "Ellemex\\MediaHub.1.db");
            using (SQLiteConnection connection = new SQLiteConnection("data source=\"" + path + "\""))
            {
                connection.Open();
                List<String> sql = new List<String>
                {
                    "create table Drive (PKDrive integer primary key)",
                    "create table Folder (PKFolder integer primary key, FKDrive integer)",
                    "create table File (PKFile integer primary key, FKFolder integer, FileName text, Extension text, FileSize integer, FileModificationTime text, Latitude real, Longitude real)",
                    "create table Person2 (PKPerson integer primary key, PersonName text)",
                    "create table Face2 (FKFile integer, FKPerson integer, Location text)",
                    "create table Place (PKPlace integer primary key, City text, County text, Region text, StateDistrict text, State text, Country text, CountryCode text, DisplayName text, OriginalName text)",
                    "create table PlaceFile (FKFile integer, FKPlace integer)",
                    "insert into Drive values (1)",
                    "insert into Folder values (1, 1)",
                };
                sql.AddRange(inserts);
                foreach (String statement in sql)
                {
                    using (SQLiteCommand command = new SQLiteCommand(statement, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Ann has two faces and only the first, 10,20,30,40, is kept. Bob's location has three
        /// numbers, Cy's starts with a non-number and person 4 has no name, so all three are
        /// dropped.
        /// </summary>
        [Fact]
        public void FacesAreReadFromTheCatalogueOncePerPersonAndOnlyWithFourNumbers()
        {
            String a = this.NewFile("a.jpg", "aaa");
            this.Catalogue(
                "insert into File values (1, 1, 'a', '.jpg', 3, '2024-01-31 14:05:09.0000000', 1.5, 2.5)",
                "insert into Person2 values (1, 'Ann'), (2, 'Bob'), (3, 'Cy'), (4, null)",
                "insert into Face2 values (1, 1, '10,20,30,40'), (1, 1, '1,1,1,1'), (1, 2, '5,6,7'), (1, 3, 'x,1,2,3'), (1, 4, '1,2,3,4')");

            IFaces faces = new MetadataManager().GetFaces(a);

            List<String> found = new List<String>();
            IEnumerator e = faces.GetFaces();
            while (e.MoveNext())
            {
                Face face = (Face)e.Current;
                found.Add(face.Name + ":" + face.Left + "," + face.Top + "," + face.Width + "," + face.Height);
            }
            Assert.Equal(new[] { "Ann:10,20,30,40" }, found);
        }

        /// <summary>
        /// The first file has a position and a linked place, and a null column such as County comes
        /// back null. The second file is linked to the same place but has a null position, so
        /// GetPlace returns null for it.
        /// </summary>
        [Fact]
        public void PlaceIsReadFromTheCatalogueAndANullPositionGivesNone()
        {
            String a = this.NewFile("a.jpg", "aaa");
            String b = this.NewFile("b.jpg", "bbbb");
            this.Catalogue(
                "insert into File values (1, 1, 'a', '.jpg', 3, '2024-01-31 14:05:09.0000000', 48.1, 11.5)",
                "insert into File values (2, 1, 'b', '.jpg', 4, '2024-01-31 14:05:09.0000000', null, null)",
                "insert into Place values (1, 'Munich', null, 'Upper Bavaria', null, 'Bavaria', 'Germany', 'de', 'Munich, Germany', 'München')",
                "insert into PlaceFile values (1, 1), (2, 1)");
            MetadataManager manager = new MetadataManager();

            IPlace place = manager.GetPlace(a);
            Assert.Equal("Munich", place.City);
            Assert.Null(place.County);
            Assert.Equal("Germany", place.Country);
            Assert.Equal("München", place.OriginalName);
            Assert.Equal(48.1, place.Latitude);
            Assert.Equal(11.5, place.Longitude);

            Assert.Null(manager.GetPlace(b));
        }
    }
}
