/*
 * Checks GracenoteVM against hand-built fakes of the D2DCOM match interfaces. The view model is
 * given a list of disc matches, wraps each disc and its tracks, and exposes them as CDInfos with
 * one of them selected. The fakes hold plain object lists so a test can mix in entries of other
 * types, which the view model must leave out. The second test covers the empty case and the change
 * notification of the selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using D2DCOM;
using Disc2Device.ViewModels;
using Xunit;

namespace Disc2Device.Tests
{
    public class GracenoteVMTests
    {
        /// <summary>
        /// Implements ITrackInfo with a lower-case title property, the same name the wrapped tracks
        /// expose in the last assertion of the first test.
        /// </summary>
        private class Track : ITrackInfo
        {
            public int Number { get; set; }
            public string title { get; set; }
            public string Artist { get; set; }
        }

        private class Tracks : ITrackInfos
        {
            /// <summary>
            /// Untyped so a test can put a string beside real tracks; index, count and enumeration
            /// all go straight to this list.
            /// </summary>
            public List<object> Items = new List<object>();
            public object this[int index] { get { return Items[index]; } }
            public int Count { get { return Items.Count; } }
            public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
        }

        private class Disk : IDiskInfo
        {
            public string AlbumName { get; set; }
            public string AlbumArtist { get; set; }
            public int AlbumYear { get; set; }
            public string AlbumComposer { get; set; }
            public string AlbumLabel { get; set; }
            public string AlbumGenre { get; set; }
            public int AlbumDiscCount { get; set; }
            public int AlbumDiscNumber { get; set; }
            public ITrackInfos Tracks { get; set; }
        }

        private class Disks : IDiskInfos
        {
            public List<object> Items = new List<object>();
            public object this[int index] { get { return Items[index]; } }
            public int Count { get { return Items.Count; } }
            public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
        }

        [Fact]
        public void AlbumMatches_AreListedWithTheirTracks_AndTheFirstIsSelected()
        {
            var tracks = new Tracks();
            tracks.Items.Add(new Track { Number = 1, title = "One", Artist = "A" });
            // A non-track entry between the two tracks; the assertions expect it to be skipped, so
            // the second track ends up at index 1.
            tracks.Items.Add("not a track");
            tracks.Items.Add(new Track { Number = 2, title = "Two", Artist = "B" });
            var matches = new Disks();
            matches.Items.Add(new Disk { AlbumName = "First", AlbumArtist = "A", AlbumYear = 1999, Tracks = tracks });
            matches.Items.Add("not a disc");
            // Only the first disc's tracks are asserted; this one has an empty track list, and the
            // string before it must not count as a disc.
            matches.Items.Add(new Disk { AlbumName = "Second", Tracks = new Tracks() });

            var vm = new GracenoteVM(matches);

            Assert.Equal(new[] { "First", "Second" }, vm.CDInfos.Select(o => o.AlbumName));
            // After construction the first wrapped match is selected, and it is the same object as
            // the list entry, not another wrapper.
            Assert.Same(vm.CDInfos[0], vm.SelectedCDInfo);
            Assert.Equal(1999, vm.SelectedCDInfo.AlbumYear);
            Assert.Equal(new[] { 1, 2 }, vm.SelectedCDInfo.Tracks.Select(o => o.Number));
            Assert.Equal("Two", vm.SelectedCDInfo.Tracks[1].title);
        }

        [Fact]
        public void NoMatch_SelectsNothing_AndChoosingAMatchIsReportedOnce()
        {
            // With no matches there is nothing to select, and the selection stays null.
            Assert.Null(new GracenoteVM(new Disks()).SelectedCDInfo);

            var matches = new Disks();
            matches.Items.Add(new Disk { AlbumName = "First", Tracks = new Tracks() });
            matches.Items.Add(new Disk { AlbumName = "Second", Tracks = new Tracks() });
            var vm = new GracenoteVM(matches);
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.SelectedCDInfo = vm.CDInfos[1];
            // Assigning the same wrapper again must not raise PropertyChanged, so the list holds
            // one name, and no other property reports a change.
            vm.SelectedCDInfo = vm.CDInfos[1];

            Assert.Equal(new[] { "SelectedCDInfo" }, changed);
        }
    }
}
