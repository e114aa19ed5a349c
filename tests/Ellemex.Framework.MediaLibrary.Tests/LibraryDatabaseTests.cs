/*
 * Checks the life cycle of the library database. Opening a new library creates its database file,
 * and saving a photo raises FilesChanged with the added file and broadcasts MediaLibraryUpdated. A
 * reopened library reads the file back. A later version is then written straight into the
 * Configuration table, and opening must fail with InvalidDatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class LibraryDatabaseTests
    {
        [Fact]
        public void NewLibrary_CreatesItsDatabase_AndReportsTheFilesASaveAdded()
        {
            using (var temp = new TestLibrary())
            {
                var added = new List<File>();
                long key = 0;
                using (var library = temp.Open())
                {
                    library.FilesChanged += (s, e) => added.AddRange(e.Added);
                    // The assignment inside the lambda captures the new file's key, and the
                    // assertion needs the save to broadcast MediaLibraryUpdated.
                    Assert.True(TestLibrary.Broadcasts(SimpleIpcMessage.MediaLibraryUpdated, () => key = TestLibrary.AddPhoto(library, "a").PKFile));
                }

                // Checked after the library is disposed, so the database file stays on disk once
                // the library is closed.
                Assert.True(System.IO.File.Exists(MediaLibrary.GetCurrentDatabaseFilePath(temp.LibraryFolder, TestLibrary.Prefix)));
                Assert.Contains(added, file => file.PKFile == key);

                // Opened again, the library reads the file it saved.
                using (var library = temp.Open())
                {
                    Assert.Equal("a", File.GetFile(library.Entities, key).FileName);
                }
            }
        }

        [Fact]
        public void DatabaseOfALaterLayout_IsRefused()
        {
            using (var temp = new TestLibrary())
            {
                // Opening and disposing once creates the database, so its version row exists to be
                // rewritten.
                temp.Open().Dispose();
                var path = MediaLibrary.GetCurrentDatabaseFilePath(temp.LibraryFolder, TestLibrary.Prefix);
                using (var connection = new SQLiteConnection("Data Source=" + path))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "UPDATE Configuration SET Value = @value WHERE Key = @key";
                    // The version is stored as text, and "1.5" must read back as Version(1, 5), as
                    // the last assertion shows.
                    command.Parameters.AddWithValue("@value", "1.5");
                    command.Parameters.AddWithValue("@key", Configuration.DatabaseVersionKey);
                    command.ExecuteNonQuery();
                }
                // Drops pooled SQLite connections to the file so none stays open when the library
                // opens it again.
                SQLiteConnection.ClearAllPools();

                var error = Assert.Throws<InvalidDatabaseException>(() => temp.Open());
                // The exception carries both the version the code requires and the one found in
                // the file.
                Assert.Equal(MediaLibrary.DatabaseVersion, error.RequiredVersion);
                Assert.Equal(new Version(1, 5), error.CurrentVersion);
            }
        }
    }
}
