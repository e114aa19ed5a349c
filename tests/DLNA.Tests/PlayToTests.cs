/*
 * Runs the DLNA play-to path end to end against a local renderer. The fixture gives the renderer a
 * free loopback port and points the UPnP search at it through an environment variable. It then
 * builds a composition container and makes it the default before the play-to plug-in joins it.
 * Each test refreshes the device list, polls PlayToModel until "Living room" appears, finds that
 * device's controller through the plug-in registry and plays a file from the fixture's temporary
 * folder. xUnit shares one fixture across both tests, so everything is torn down once.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Plugins.DLNA;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using MediaController.PlayTo;
using MediaRenderer;
using Xunit;

namespace DLNA.Tests
{
    /// <summary>
    /// The hub's container as at start, with PlayToModel's registry made; then the DLNA body's plug-in added to it as the
    /// body's entry adds its catalogue, and the renderer stand-in answering the search at the address of the setting.
    /// </summary>
    public sealed class PlayToFixture : IDisposable
    {
        private readonly CompositionHelper previous;

        public PlayToFixture()
        {
            int port;
            // Binding to port 0 lets the system pick a free port; the client is disposed at once
            // so the renderer can bind the same number.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }

            Renderer = new RendererServer(port, "Living room");
            Environment.SetEnvironmentVariable("UPNP_SEARCH_ADDRESS", "127.0.0.1:" + port);
            Folder = Path.Combine(Path.GetTempPath(), "PlayToTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);

            Helper = new CompositionHelper();
            Helper.CreateContainer(new AggregateCatalog(new TypeCatalog(typeof(PlayToPluginRegistry))));
            // OverrideDefault hands back the default it replaces, kept in previous so Dispose can
            // put it back.
            previous = CompositionHelper.OverrideDefault(Helper);
            // Before the UPnP plug-in is added only local items may be listed, so a remote
            // renderer seen later came from the search.
            Assert.Empty(PlayToModel.Instance.Items.Where(item => !item.IsLocal));
            // The body's play-to context menu is WPF, which Mono lacks: its play-to plug-in is added alone.
            Helper.AddCatalog(new TypeCatalog(typeof(UPnPManager)));
        }

        public RendererServer Renderer { get; private set; }

        public CompositionHelper Helper { get; private set; }

        public string Folder { get; private set; }

        public void Dispose()
        {
            // The container is disposed while it is still the default, and only then is the
            // earlier default restored.
            Helper.Container.Dispose();
            CompositionHelper.OverrideDefault(previous);
            Renderer.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public sealed class PlayToTests : IClassFixture<PlayToFixture>
    {
        private readonly PlayToFixture fixture;

        public PlayToTests(PlayToFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Renderer_FoundByTheSearch_PlaysAFileTheHubServes()
        {
            // The play-to list's refresh (PlayToViewModel.RefreshDeviceList).
            fixture.Helper.Container.GetExportedValue<IUPnPManager>().RefreshDeviceList();
            // Discovery answers arrive in the background, so the item is polled for rather than
            // read once.
            var item = WaitFor(() => PlayToModel.Instance.Items.FirstOrDefault(i => i.Name == "Living room"));
            Assert.Equal(new[] { MediaKind.Image, MediaKind.Video, MediaKind.Audio }, item.PlayableMediaKinds.ToArray());

            // A fixed seed makes the 50000 bytes the same on every run, and the renderer must
            // receive exactly them.
            var bytes = new byte[50000];
            new Random(2).NextBytes(bytes);
            string file = Path.Combine(fixture.Folder, "holiday movie.mp4");
            File.WriteAllBytes(file, bytes);
            var controller = Controller(item.DeviceId);
            Assert.True(controller.SetFileUri(new Uri(file), 1));
            controller.Play();

            // WaitFor takes only reference types, so the condition yields a boxed true, or null
            // while not yet playing.
            WaitFor(() => controller.IsPlaying && fixture.Renderer.TransportState == "PLAYING" ? (object)true : null);
            Assert.Equal(bytes, fixture.Renderer.Received);
        }

        [Fact]
        public void Play_OfAFileGoneBeforeTheRendererReadsIt_ReportsAnErrorOfThePlay()
        {
            fixture.Helper.Container.GetExportedValue<IUPnPManager>().RefreshDeviceList();
            var item = WaitFor(() => PlayToModel.Instance.Items.FirstOrDefault(i => i.Name == "Living room"));
            string file = Path.Combine(fixture.Folder, "gone.mp4");
            File.WriteAllBytes(file, new byte[10]);
            var controller = Controller(item.DeviceId);
            DLNAPlayToErrorEventArgs error = null;
            controller.ErrorHappened += (sender, e) => error = error ?? e;

            Assert.True(controller.SetFileUri(new Uri(file), 1));
            // The file is deleted after SetFileUri succeeded but before Play, so the renderer is
            // sent a URI whose file is gone; the play action must then report an error and leave
            // the controller stopped.
            File.Delete(file);
            controller.Play();

            Assert.Equal(DLNAControllerActionType.Play, WaitFor(() => error).Action.Type);
            Assert.True(controller.IsStopped);
        }

        // As the dual playback controller finds a device's controller.
        private IPlayToDeviceController Controller(string deviceId)
        {
            // Each plug-in is asked for the device; First throws if none has it online, which
            // fails the test.
            return fixture.Helper.Container.GetExportedValue<IPlayToPluginRegistry>().EnumPlugins()
                .Select(plugin => plugin.TryGetOnlineDevice(deviceId)).First(device => device != null).GetPlayToController();
        }

        private static T WaitFor<T>(Func<T> value) where T : class
        {
            // Polls every 100 ms for up to 20 seconds; a value still null at the deadline fails
            // the assertion below.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            T result;
            while ((result = value()) == null && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
            }

            Assert.NotNull(result);
            return result;
        }
    }
}
