/*
 * Exercises the burn view model against a BurnAPIBurnModel without running a burn. Recorders are
 * registered on the model's devices provider and then filtered by a BurnEngine. A BurnContext is
 * driven through its image-file prompt and its one-action-at-a-time bookkeeping. Each test gets
 * its own temporary folder, made in the constructor and deleted with its contents in Dispose, so
 * recorder and image paths never collide between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.Burn.BurnAPIModel;
using Ellemex.Framework.Burn.ViewModel;
using Xunit;

namespace Ellemex.Framework.Burn.ViewModel.Tests
{
    /// <summary>
    /// A burn itself can't run to its end under Mono: BurnContext reports every state change with
    /// Dispatcher.BeginInvoke(Delegate, object[]), which Mono's WindowsBase doesn't implement.
    /// </summary>
    public class BurnTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "BurnTests-" + Guid.NewGuid().ToString("N"));
        private readonly BurnAPIBurnModel model = new BurnAPIBurnModel();

        public BurnTests()
        {
            // The objects made below belong to this thread's dispatcher.
            Dispatcher.CurrentDispatcher.VerifyAccess();
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void The_engine_lists_the_recorders_that_write_the_kind_asked_for()
        {
            // The cast holds only because the model's provider is a BurnAPIDevicesProvider.
            // AddRecorder returns the device it registers, which is what Assert.Same later
            // compares against.
            var provider = (BurnAPIDevicesProvider)model.OpticalDevicesProvider;
            provider.AddRecorder(Path.Combine(root, "cd"), new[] { MediaType.CD_R });
            var dvd = provider.AddRecorder(Path.Combine(root, "dvd"), new[] { MediaType.CD_R, MediaType.DVD_R });
            var engine = new BurnEngine(model);

            // DVDRecordersOnly keeps only the recorder that lists DVD_R. RecordersOnly keeps both,
            // since each lists CD_R, so the counts are 1 and 2.
            var dvdRecorders = engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.DVDRecordersOnly, false).Cast<OpticalDevice>();
            var recorders = engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.RecordersOnly, false).Cast<OpticalDevice>();

            Assert.Same(dvd, Assert.Single(dvdRecorders));
            Assert.Equal(2, recorders.Count());
        }

        [Fact]
        public void The_context_runs_one_action_at_a_time_and_asks_the_user_for_the_image_file()
        {
            var context = new BurnContext(model);

            // With no handler attached, reading the image file name throws, so the name can only
            // come from asking the user.
            Assert.Throws<InvalidOperationException>(() => context.ImageRecorderFileName);

            // The handler answers the SelectImageFile prompt by filling Data with a path and
            // returning Ok, and the getter then yields that same path.
            context.UserInteractionEvent += (sender, e) =>
            {
                Assert.Equal(UserInteractionInputType.SelectImageFile, e.InteractionInput);
                e.Data = Path.Combine(root, "disc.iso");
                e.InteractionReturn = UserInteractionReturnType.Ok;
            };
            Assert.Equal(Path.Combine(root, "disc.iso"), context.ImageRecorderFileName);

            // Burn starts, but a second ActionStarting while it runs returns false. Finishing an
            // action that is not the current one throws and leaves Burn running.
            Assert.True(context.ActionStarting(context.Actions.Burn));
            Assert.False(context.ActionStarting(context.Actions.Erase));
            Assert.Same(context.Actions.Burn, context.CurrentAction);
            Assert.Throws<InvalidOperationException>(() => context.ActionSucceeded(context.Actions.Erase));
            Assert.True(context.ActionIsRunning);
        }
    }
}
