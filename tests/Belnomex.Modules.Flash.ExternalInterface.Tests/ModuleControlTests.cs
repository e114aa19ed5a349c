/*
 * Drives ModuleControl from the movie's side. The control creates a FlashPlayer child once its
 * paths and gateway are set, and the tests raise calls through that player as the movie would.
 * They also register player callbacks to capture what the control sends back. Calls arrive as
 * invoke XML and their answers are decoded results, so each test checks both the event raised on
 * the control and the true, false or null answer the movie would see. Errors are observed through
 * ModuleControlError, whose Message carries the offending function name or raw value.
 */
using System.Collections.Generic;
using System.Linq;
using Belnomex.Modules.Flash.ExternalInterface.Model;
using Newtonsoft.Json;
using Xunit;

namespace Belnomex.Modules.Flash.ExternalInterface.Tests
{
    // The control hosts the Flash player stand-in; the tests play the movie's part through it.
    public class ModuleControlTests
    {
        /// <summary>
        /// Returns a control whose FlashPlayer child exists. The empty Controls check shows that
        /// nothing is created before GatewayUrl is set, which is why it is assigned last.
        /// </summary>
        private static ModuleControl StartedControl(out FlashPlayer player)
        {
            var control = new ModuleControl { LauncherPath = "Launcher.swf", ModulePath = "PhotobookModule.swf", ProductId = "PB 20" };
            Assert.Empty(control.Controls);
            control.GatewayUrl = "http://localhost/ECommerceBridge/Gateway.aspx";
            player = control.Controls.OfType<FlashPlayer>().Single();
            return control;
        }

        private static object Raise(FlashPlayer player, string functionName, params object[] arguments)
        {
            // Encodes the call as the movie would, hands it to the player as an incoming call, and
            // decodes the XML answer into a plain value.
            return ExternalInterfaceSerializer.DecodeResult(player.RaiseFlashCall(ExternalInterfaceSerializer.EncodeInvoke(functionName, arguments)));
        }

        [Fact]
        public void StartsTheLauncherOnceAllPathsAreSet()
        {
            FlashPlayer player;
            using (StartedControl(out player))
            {
                Assert.Equal("Launcher.swf", player.Movie);
                // FlashVars are form-encoded in the order modulePath, gatewayUrl, productId.
                // Colons and slashes become %3A and %2F, and the space in PB 20 becomes %20.
                Assert.Equal("modulePath=PhotobookModule.swf&gatewayUrl=http%3A%2F%2Flocalhost%2FECommerceBridge%2FGateway.aspx&productId=PB%2020", player.FlashVars);
            }
        }

        [Fact]
        public void PhotoItemsRequestIsAnsweredWithTheSameUid()
        {
            FlashPlayer player;
            using (var control = StartedControl(out player))
            {
                var answers = new List<ExternalInterfaceCall>();
                // The callback records the control's answer, which the control sends by calling
                // getPhotoItemsCallback on the movie.
                player.AddCallback("getPhotoItemsCallback", request => { answers.Add(ExternalInterfaceSerializer.DecodeInvoke(request)); return null; });
                string[] asked = null;
                // The JSON array of names reaches the handler as FileNames. Complete is called
                // inside the handler, so the answer has already been sent when Raise returns.
                control.ModuleGetPhotoItems += (s, e) => { asked = e.FileNames; e.Complete(new[] { new Photo { Filename = "a.jpg", Width = 4 } }); };

                Assert.Equal(true, Raise(player, "onGetPhotoItems", "uid-1", "[\"a.jpg\"]"));

                Assert.Equal(new[] { "a.jpg" }, asked);
                // The answer echoes the request's uid as its first argument and carries the photos
                // as JSON in its second.
                Assert.Equal("uid-1", answers.Single().GetArgument<string>(0));
                Assert.Equal("a.jpg", JsonConvert.DeserializeObject<Photo[]>(answers.Single().GetArgument<string>(1)).Single().Filename);
            }
        }

        [Fact]
        public void UnhandledAndUnknownCallsAnswerFalse()
        {
            FlashPlayer player;
            using (var control = StartedControl(out player))
            {
                var errors = new List<string>();
                control.ModuleControlError += (s, e) => errors.Add(e.Message);
                // A handler that never completes still leaves the call answered false.
                control.ModuleGetPhotoNodes += (s, e) => { };

                Assert.Equal(false, Raise(player, "onGetPhotoNodes", "uid-2", "root"));
                Assert.Equal(false, Raise(player, "onSave"));
                Assert.Equal(false, Raise(player, "onNoSuchFunction"));
                Assert.Null(player.RaiseFlashCall("<invoke name=\"onSave\"><arguments>"));

                // The first three calls all answer false, but only the unknown name reports an
                // error. The second error comes after it, so it can only come from the malformed
                // request, which answers null.
                Assert.Equal(2, errors.Count);
                Assert.Equal("onNoSuchFunction", errors[0]);
            }
        }

        [Fact]
        public void ConnectivityStatusIsMappedOrReportedAsError()
        {
            FlashPlayer player;
            using (var control = StartedControl(out player))
            {
                var statuses = new List<ConnectivityStatus>();
                var errors = new List<string>();
                control.ModuleConnectivityStatusChange += (s, e) => statuses.Add(e.Status);
                control.ModuleControlError += (s, e) => errors.Add(e.Message);

                Assert.Equal(true, Raise(player, "onConnectivityStatusChange", "Offline", null, null));
                // An unrecognised status text answers false, raises no status event, and reports
                // the raw text as the error message.
                Assert.Equal(false, Raise(player, "onConnectivityStatusChange", "Sideways", null, null));

                Assert.Equal(ConnectivityStatus.Down, statuses.Single());
                Assert.Equal(new[] { "Sideways" }, errors);
            }
        }

        [Fact]
        public void OutboundCallsReturnTheMovieAnswerAndReportFailures()
        {
            FlashPlayer player;
            using (var control = StartedControl(out player))
            {
                var errors = new List<ModuleControlErrorEventArgs>();
                control.ModuleControlError += (s, e) => errors.Add(e);
                player.AddCallback("getPhotoSelectionFilenames", request => ExternalInterfaceSerializer.EncodeResult(new[] { "a.jpg", "b.jpg" }));

                Assert.Equal(new[] { "a.jpg", "b.jpg" }, control.GetPhotoSelectionFilenames());

                // The movie has no getRootAlbumPhotoFilenames: the player refuses the call.
                Assert.Null(control.GetRootAlbumPhotoFilenames());
                // The refused call returns null and reports the function name as Message, with
                // Details set.
                Assert.Equal("getRootAlbumPhotoFilenames", errors.Single().Message);
                Assert.NotNull(errors.Single().Details);
            }
        }

        [Fact]
        public void CallsAreDroppedUntilTheModuleStarts()
        {
            using (var control = new ModuleControl { LauncherPath = "Launcher.swf", ModulePath = "M.swf" })
            {
                var errors = new List<string>();
                control.ModuleControlError += (s, e) => errors.Add(e.Message);

                // Without GatewayUrl no player exists, so the call returns null and no error is
                // raised.
                Assert.Null(control.GetPhotoSelectionFilenames());
                Assert.Empty(errors);
            }
        }
    }
}
