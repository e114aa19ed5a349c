using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ellemex.MediaLibrary;
using Xunit;

namespace Duplicate.Tests
{
    /// <summary>The media library's file copy with its three attempts.</summary>
    [Collection("The application")]
    public class FileCopyTests
    {
        [Fact]
        public void A_copy_of_a_missing_file_throws()
        {
            // FileOperations hooks the application's exit through its dispatcher, which Mono's lacks,
            // so it is loaded with no application; the trace of each failed attempt then hooks the
            // application's exit itself, as in the program.
            Type application = Type.GetType("System.Windows.Application, PresentationFramework", true);
            PropertyInfo current = application.GetProperty("Current");
            object app = current.GetValue(null);
            current.GetSetMethod(true).Invoke(null, new object[] { null });
            RuntimeHelpers.RunClassConstructor(typeof(FileOperations).TypeHandle);
            if (app == null)
            {
                Activator.CreateInstance(application);
            }
            else
            {
                current.GetSetMethod(true).Invoke(null, new[] { app });
            }
            string folder = Path.Combine(Path.GetTempPath(), "DuplicateCopy_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.ThrowsAny<IOException>(() => FileOperations.Copy(Path.Combine(folder, "photo.jpg"), Path.Combine(folder, "copy.jpg")));
                Assert.False(File.Exists(Path.Combine(folder, "copy.jpg")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
