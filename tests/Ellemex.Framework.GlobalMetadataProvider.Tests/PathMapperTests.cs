/*
 * Checks PathMapper, which gives each media path an id made of a folder id and a base name, and
 * maps ids back to paths. It persists to its own database file in a fresh temporary folder, closed
 * before the folder is deleted. One test round-trips a path; the other moves a folder and reads
 * the single id change the mapper records.
 */
using System;
using System.IO;
using System.Linq;
using Ellemex.Framework.ObjectIdPathMapper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.GlobalMetadataProvider.Tests
{
    public class PathMapperTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pathmapper-" + Guid.NewGuid().ToString("N"));
        private readonly PathMapper mapper;

        public PathMapperTests()
        {
            mapper = new PathMapper(Path.Combine(folder, "PathMapper.db"), null);
        }

        public void Dispose()
        {
            mapper.Dispose();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Builds a file MediaPath under the test folder. The false flag is the one the folder
        /// paths below set to true.
        /// </summary>
        private MediaPath File(string relative)
        {
            return new MediaPath(Path.Combine(folder, relative), false);
        }

        [Fact]
        public void GetObjectId_AndGetPathToObject_RoundTrip()
        {
            var path = File(Path.Combine("My Pictures", "a b.jpg"));
            MediaObjectId id = mapper.GetObjectId(path);

            // The base name is the file name with its space escaped as %20. Files in the same
            // folder share a folder id, and another folder gets a different one.
            Assert.Equal("a%20b.jpg", id.BaseName);
            Assert.Equal(id, mapper.GetObjectId(File(Path.Combine("My Pictures", "a b.jpg"))));
            Assert.Equal(id.FolderId, mapper.GetObjectId(File(Path.Combine("My Pictures", "c.jpg"))).FolderId);
            Assert.NotEqual(id.FolderId, mapper.GetObjectId(File(Path.Combine("Other", "a b.jpg"))).FolderId);

            // Mapping the id back gives the same path on the volume and the same URI.
            IMediaPath back = mapper.GetPathToObject(id);
            Assert.Equal(path.PathOnVolume, back.PathOnVolume);
            Assert.Equal(path.FindUri(), back.FindUri());
            // An id whose folder id is 100 past one just issued maps to no path.
            Assert.Null(mapper.GetPathToObject(new MediaObjectId(id.FolderId + 100, "x.jpg")));
        }

        [Fact]
        public void MoveFolder_KeepsTheIds_AndRecordsAReplacedFolder()
        {
            MediaObjectId moved = mapper.GetObjectId(File(Path.Combine("old", "sub", "a.jpg")));
            // new/sub is mapped first, as a folder, so the move lands on a folder the mapper
            // already knows.
            MediaObjectId stale = mapper.GetObjectId(new MediaPath(Path.Combine(folder, "new", "sub"), true));
            long before = mapper.LastChangeIndex;

            mapper.MoveFolder(new MediaPath(Path.Combine(folder, "old"), true), new MediaPath(Path.Combine(folder, "new"), true));

            // After the move, moved keeps its id while its path follows the folder to new/sub.
            Assert.Equal(File(Path.Combine("new", "sub", "a.jpg")).PathOnVolume, mapper.GetPathToObject(moved).PathOnVolume);
            // Exactly one change is recorded between the two indexes: the stale folder id is
            // replaced by the moved folder id.
            var change = mapper.GetChangesBetweenIndexes(before, mapper.LastChangeIndex).Single();
            Assert.Equal(stale.FolderId, change.OldValue.FolderId);
            Assert.Equal(moved.FolderId, change.NewValue.FolderId);
        }
    }
}
