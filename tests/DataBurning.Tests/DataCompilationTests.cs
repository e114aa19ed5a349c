using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Elnolin.Plugins.DataBurning.ViewModels;
using Elnolin.Sdk.Burning.BurnApi.Model;
using Xunit;

namespace DataBurning.Tests
{
    /// <summary>
    /// Putting a data disc together: the files and folders the user adds become the compilation's
    /// tree (read by the burn engine's stand-in), its size, and the sources the burn writes. (The
    /// burn itself can't run to its end under Mono; see the burn view model's tests.)
    /// </summary>
    public class DataCompilationTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "DataBurningTests-" + Guid.NewGuid().ToString("N"));

        public DataCompilationTests()
        {
            // The compilation joins the read nodes on this thread's dispatcher.
            Dispatcher.CurrentDispatcher.VerifyAccess();
            Directory.CreateDirectory(Path.Combine(root, "photos", "2024"));
            Directory.CreateDirectory(Path.Combine(root, "other"));
            File.WriteAllBytes(Path.Combine(root, "photos", "a.jpg"), new byte[1000]);
            File.WriteAllBytes(Path.Combine(root, "photos", "2024", "b.jpg"), new byte[2000]);
            File.WriteAllBytes(Path.Combine(root, "notes.txt"), new byte[30]);
            File.WriteAllBytes(Path.Combine(root, "other", "NOTES.TXT"), new byte[40]);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void AddedFilesAndFolders_BecomeTheTreeSizeAndSourcesOfTheDisc()
        {
            var compilation = new DataCompilationViewModel(CompilationFactory.CreateDataCompilation());
            Assert.True(compilation.IsEmpty());

            compilation.AddFiles(new[]
            {
                Path.Combine(root, "photos"),
                Path.Combine(root, "notes.txt"),
                Path.Combine(root, "other", "NOTES.TXT"),
                Path.Combine(root, "missing.txt")
            });
            Assert.True(compilation.DataCompilation.IsPopulating);
            WaitUntil(() => !compilation.DataCompilation.IsPopulating);

            // A folder keeps its tree; a name the top level already holds (in any letter case)
            // and a path that names nothing are not added.
            var topLevel = compilation.DataCompilation.RootNode.SubNodes;
            Assert.Equal(new[] { "photos", "notes.txt" }, topLevel.Select(node => node.Name));
            var photos = Assert.IsAssignableFrom<IVXSFolderNode>(topLevel[0]);
            Assert.Equal(new[] { "2024", "a.jpg" }, photos.SubNodes.Select(node => node.Name));
            Assert.Equal(2000, Assert.Single(((IVXSFolderNode)photos.SubNodes[0]).SubNodes).Size);
            Assert.Equal(3000, photos.Size);
            Assert.Equal(3030, compilation.DataCompilation.Size);
            Assert.Equal(new[] { Path.Combine(root, "photos"), Path.Combine(root, "notes.txt") }, compilation.DataCompilation.Files);
            Assert.False(compilation.IsEmpty());
        }

        private static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
