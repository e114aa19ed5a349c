/*
 * Drives the DVD playback builder end to end against a small VIDEO_TS folder built in a temporary
 * directory. A nested Builder records the play state and the player's title, chapter and menu flag
 * from each event. It also lets a test run a question on the player through Playback_Invoke. Each
 * test starts a disc, triggers a transport call, and polls with WaitFor until the recorded fields
 * reach the expected state. Playback events arrive asynchronously, so no test asserts on them
 * right after a call. xUnit makes a new instance per test, so every test gets its own folder and
 * builder, and Dispose removes both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using Elnolin.Features.Playback;
using Ellemex.Library;
using PlaybackLibrary;
using Xunit;

namespace PlaybackLibrary.Tests
{
    /// <summary>
    /// The player framework over the playback component's stand-in. DiscPlayer itself reaches WPF
    /// (Application, MessageBox, MHStackTrace) in OnEvent, which Mono can't load, so the builder
    /// is driven here through a builder that hands the player's answers out as DiscPlayer reads them.
    /// </summary>
    public sealed class PlaybackBuilderTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder per instance keeps parallel or repeated runs from sharing disc
        /// files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "PlaybackLibraryTests-" + Guid.NewGuid().ToString("N"));
        private readonly Builder builder = new Builder();

        /// <summary>
        /// xUnit calls this after every test; the folder exists only when the test created it,
        /// hence the Exists check.
        /// </summary>
        public void Dispose()
        {
            this.builder.Dispose();
            if (Directory.Exists(this.root))
            {
                Directory.Delete(this.root, true);
            }
        }

        /// <summary>
        /// Replaces the builder hooks that would touch media or UI, and copies player state into
        /// plain fields in OnEvent so tests can poll them without entering the playback thread.
        /// </summary>
        private sealed class Builder : PlaybackBuilder
        {
            public Builder()
                : base(RenderingTargetType.PlaybackControl)
            {
            }

            /// <summary>
            /// Starting at -1 keeps conditions such as Chapter == 0 from passing before the first
            /// event has reported a position; in the title menu the player itself reports -1 for
            /// the title.
            /// </summary>
            public int Title = -1;
            public int Chapter = -1;
            public bool InMenu;

            /// <summary>
            /// Runs the question through Playback_Invoke and yields default(T) when no player is
            /// loaded, so Ask(p =&gt; p) reads null after a failed start or an eject. The tests
            /// expect exceptions thrown inside the question to reach the caller.
            /// </summary>
            public T Ask<T>(Func<InternalPlaybackBase, T> question)
            {
                return Playback_Invoke(() => CurrentPlayer == null ? default(T) : question(CurrentPlayer));
            }

            /// <summary>
            /// Always false, so every URI the tests pass goes on to the player.
            /// </summary>
            protected override bool IsMediaInUseOrInvalid(Uri uri, MediaDiscType sourceType)
            {
                return false;
            }

            protected override void SetPlaybackUri(Uri uri)
            {
            }

            protected override void ImplementNext()
            {
                CurrentPlayer.Next();
            }

            protected override void ImplementPrevious()
            {
                CurrentPlayer.Previous();
            }

            /// <summary>
            /// Sets PlayState from Play and Pause and stops playback on Ejected before reading the
            /// player, then hands the code on to the base handler.
            /// </summary>
            protected override void OnEvent(PlaybackEventCode code)
            {
                if (code == PlaybackEventCode.Play)
                {
                    PlayState = MediaPlayerState.Playing;
                }
                else if (code == PlaybackEventCode.Pause)
                {
                    PlayState = MediaPlayerState.Pausing;
                }
                else if (code == PlaybackEventCode.Ejected)
                {
                    DoStopCurrentPlayback(true);
                }
                // After Ejected has stopped playback there may be no player left, so the snapshot
                // is skipped and the fields keep their last values.
                InternalPlaybackBase player = CurrentPlayer;
                if (player != null)
                {
                    Title = player.CurrentTitleNumber;
                    Chapter = player.CurrentChapterNumber;
                    InMenu = player.IsMenuActive();
                }
                base.OnEvent(code);
            }
        }

        /// <summary>
        /// Two title sets (VTS_01 and VTS_02) give the disc two titles. The tests rely on title 0
        /// having chapters 0 and 1 and on title 1 having only chapter 0. The returned URI names the
        /// folder above VIDEO_TS.
        /// </summary>
        private Uri MakeDvd()
        {
            string videoTs = Path.Combine(this.root, "DVD", "VIDEO_TS");
            Directory.CreateDirectory(videoTs);
            File.WriteAllBytes(Path.Combine(videoTs, "VIDEO_TS.IFO"), new byte[0x100]);
            foreach (string name in new[] { "VIDEO_TS.VOB", "VTS_01_0.IFO", "VTS_01_0.VOB", "VTS_01_1.VOB", "VTS_01_2.VOB", "VTS_02_0.IFO", "VTS_02_1.VOB" })
            {
                File.WriteAllBytes(Path.Combine(videoTs, name), new byte[16]);
            }
            return new Uri(Path.Combine(this.root, "DVD"));
        }

        /// <summary>
        /// Checks the condition before the clock, so an already true condition never fails;
        /// otherwise it polls every 10 ms and fails the test with "timed out" after five seconds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "timed out");
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Waiting for chapter 0 as well as Playing makes sure at least one event has filled in the
        /// position fields.
        /// </summary>
        private void StartDvd()
        {
            this.builder.Play(MakeDvd(), MediaDiscType.Dvd);
            WaitFor(() => this.builder.PlayState == MediaPlayerState.Playing && this.builder.Chapter == 0);
        }

        [Fact]
        public void PlayPauseAndStopMoveThePlaybackAndStopKeepsTheDisc()
        {
            StartDvd();
            Assert.Equal(PlaybackErrorCode.Success, this.builder.ErrorCode);
            Assert.Equal(0, this.builder.Title);

            this.builder.Pause();
            WaitFor(() => this.builder.PlayState == MediaPlayerState.Pausing);
            this.builder.Play();
            WaitFor(() => this.builder.PlayState == MediaPlayerState.Playing);
            this.builder.Stop();
            WaitFor(() => this.builder.PlayState == MediaPlayerState.Stop);

            // Stop leaves the disc loaded: the player still lists both titles, but it can no
            // longer pause.
            Assert.Equal(2, this.builder.Ask(p => p.GetTitles().SourceCollection is System.Collections.IList l ? l.Count : 0));
            Assert.False(this.builder.Ask(p => p.CanPause()));
        }

        /// <summary>
        /// Traces 0/0 → 0/1 → 1/0, crossing the title boundary forwards; at the last chapter of the
        /// last title CanNext is false, and Previous crosses back to 0/1.
        /// </summary>
        [Fact]
        public void NextAndPreviousWalkChaptersAcrossTitles()
        {
            StartDvd();

            this.builder.Next();
            WaitFor(() => this.builder.Title == 0 && this.builder.Chapter == 1);
            this.builder.Next();
            WaitFor(() => this.builder.Title == 1 && this.builder.Chapter == 0);
            Assert.False(this.builder.Ask(p => p.CanNext()));

            this.builder.Previous();
            WaitFor(() => this.builder.Title == 0 && this.builder.Chapter == 1);
        }

        /// <summary>
        /// Title 0 has chapter 1 but title 1 does not, and no title 2 exists. A selection outside
        /// the disc throws and leaves the current title at 0.
        /// </summary>
        [Fact]
        public void SelectionTakesOnlyTitlesAndChaptersTheDiscHolds()
        {
            StartDvd();

            Assert.True(this.builder.Ask(p => p.CanSelectChapter(0, 1)));
            Assert.False(this.builder.Ask(p => p.CanSelectChapter(1, 1)));
            Assert.False(this.builder.Ask(p => p.CanSelectTitle(2)));
            Assert.Throws<InvalidOperationException>(() => this.builder.Ask(p =>
            {
                p.ImplementSelectionChange(1, 5, -1);
                return true;
            }));
            Assert.Equal(0, this.builder.Ask(p => p.CurrentTitleNumber));
        }

        /// <summary>
        /// Entering the title menu reports title -1 with the menu active. Resume then returns to
        /// the position held before the menu, title 0 chapter 1.
        /// </summary>
        [Fact]
        public void TheTitleMenuLeavesTheTitleAndResumeReturnsToIt()
        {
            StartDvd();
            this.builder.Next();
            WaitFor(() => this.builder.Chapter == 1);

            this.builder.Ask(p =>
            {
                p.GoToTitleMenu();
                return true;
            });
            WaitFor(() => this.builder.InMenu && this.builder.Title == -1);
            Assert.True(this.builder.Ask(p => p.CanResume));

            this.builder.Ask(p =>
            {
                p.Resume();
                return true;
            });
            WaitFor(() => !this.builder.InMenu && this.builder.Title == 0 && this.builder.Chapter == 1);
        }

        /// <summary>
        /// A folder with no VIDEO_TS fails with UnknownError, and a path that does not exist fails
        /// with IOException. The same builder accepts the second Play after the first failure and
        /// ends stopped with no player.
        /// </summary>
        [Fact]
        public void ASourceThatIsNoDiscOrIsMissingFails()
        {
            Directory.CreateDirectory(this.root);
            this.builder.Play(new Uri(this.root), MediaDiscType.Dvd);
            WaitFor(() => this.builder.ErrorCode == PlaybackErrorCode.UnknownError);

            this.builder.Play(new Uri(Path.Combine(this.root, "missing")), MediaDiscType.Dvd);
            WaitFor(() => this.builder.ErrorCode == PlaybackErrorCode.IOException);
            Assert.Equal(MediaPlayerState.Stop, this.builder.PlayState);
            Assert.Null(this.builder.Ask(p => p));
        }

        [Fact]
        public void EjectEndsThePlayback()
        {
            StartDvd();
            bool? ejected = null;
            // The handler keeps IsSuccessful so the wait below can require a successful eject, not
            // just any completion.
            this.builder.EjectCompleted += (sender, e) => ejected = e.IsSuccessful;

            this.builder.Eject();

            WaitFor(() => ejected == true);
            WaitFor(() => this.builder.Ask(p => p) == null);
            Assert.Equal(MediaPlayerState.Stop, this.builder.PlayState);
        }

        /// <summary>
        /// Saves a bookmark at title 0 chapter 1, jumps to title 1, then loads it back. Everything
        /// happens inside one Ask, so all of it runs on the playback thread. The position event
        /// that follows must land on 0/1 again.
        /// </summary>
        [Fact]
        public void ABookmarkReturnsToWhereItWasSetAndBelongsToItsDisc()
        {
            StartDvd();
            this.builder.Next();
            WaitFor(() => this.builder.Chapter == 1);
            string file = Path.Combine(this.root, "dvd.bookmark");
            this.builder.Ask(p =>
            {
                using (FileStream fs = new FileStream(file, FileMode.Create))
                {
                    p.BookmarkSerializeToStream(new StreamAdapter(fs));
                }
                p.ImplementSelectionChange(1, -1, -1);
                using (FileStream fs = new FileStream(file, FileMode.Open))
                {
                    p.BookmarkUnserializeFromStream(new StreamAdapter(fs));
                }
                return true;
            });
            WaitFor(() => this.builder.Title == 0 && this.builder.Chapter == 1);

            // A bookmark text that names another disc is rejected with InvalidOperationException
            // instead of moving the playback.
            File.WriteAllText(file, "other|0|0|0");
            Assert.Throws<InvalidOperationException>(() => this.builder.Ask(p =>
            {
                using (FileStream fs = new FileStream(file, FileMode.Open))
                {
                    p.BookmarkUnserializeFromStream(new StreamAdapter(fs));
                }
                return true;
            }));
        }
    }
}
