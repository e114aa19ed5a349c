/*
 * Tests the metadata helpers and the timing profilers. The metadata tests cover converting media
 * class strings and file paths to a MediaKind, splitting tag lists, reading typed values from a
 * PropertyContainer, stamping file times and naming property keys. The profiler test sends Trace
 * output into a collecting listener. It adds that listener before any profiled work and removes it
 * in finally, because Trace.Listeners is global to the process and other tests would otherwise
 * keep writing into it. The tests share no other state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Xunit;

namespace Ellemex.Framework.SmmBasics.Tests
{
    public class MetadataAndProfilingTests
    {
        /// <summary>
        /// Records every trace message so tests can check what the profilers reported. Write and
        /// WriteLine both append, so a message counts once whichever one is used. The lock keeps
        /// the list consistent if output arrives from more than one thread.
        /// </summary>
        private sealed class CollectingListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();

            public override void Write(string message)
            {
                lock (Lines) Lines.Add(message);
            }

            public override void WriteLine(string message)
            {
                lock (Lines) Lines.Add(message);
            }
        }

        [Fact]
        public void UPnPMediaClass_GivesTheMediaKindOfTheClassAndItsSubclasses()
        {
            Assert.Equal(MediaKind.Image, UPnPMediaClassToMediaKindConverter.Convert("object.item.imageItem.photo"));
            Assert.Equal(MediaKind.Audio, UPnPMediaClassToMediaKindConverter.Convert("object.item.audioItem"));
            Assert.Equal(MediaKind.Video, UPnPMediaClassToMediaKindConverter.Convert("object.item.videoItem.movie"));
            // A string that only starts like imageItem is neither the class nor a subclass, so
            // matching stops at segment boundaries and not at raw text prefixes.
            Assert.Equal(MediaKind.None, UPnPMediaClassToMediaKindConverter.Convert("object.item.imageItemX"));
            // Null input gives None rather than an exception.
            Assert.Equal(MediaKind.None, UPnPMediaClassToMediaKindConverter.Convert(null));
            // As a metadata value converter it takes the stored value as an object.
            IMetadataValueConverter converter = new UPnPMediaClassToMediaKindConverter();
            Assert.Equal(MediaKind.Audio, converter.Convert("object.item.audioItem.musicTrack"));
            // A value that is not a string, here an int, also gives None through the interface
            // overload.
            Assert.Equal(MediaKind.None, converter.Convert(42));
        }

        [Fact]
        public void TagNames_AreSplitAtTheSplitter_TrimmedAndWithoutEmptyNames()
        {
            // Splitting gives five raw pieces: " Holiday", "Beach", "", " Anna Maria " and "". The
            // empty pieces are dropped and the rest trimmed, which leaves three names.
            Assert.Equal(new[] { "Holiday", "Beach", "Anna Maria" }, TagNamesConvertBase.Split(" Holiday;Beach;; Anna Maria ;"));
            // Empty input gives no names at all, not one empty name.
            Assert.Empty(TagNamesConvertBase.Split(string.Empty));
            Assert.Equal(';', TagNamesConvertBase.Splitters[0]);
        }

        [Fact]
        public void Profilers_RunTheWork_AndReportOnlyWhatTakesLongerThanAllowed()
        {
            var listener = new CollectingListener();
            Trace.Listeners.Add(listener);
            try
            {
                // The limit is 50 ms. The fast calls stay under it and the 120 ms sleeps go over
                // it, so each block expects exactly one report.
                var arguments = new DelegateProfilerArguments { MaxTimeInMilliseconds = 50, Message = "Too slow:" };
                var seen = new List<string>();
                new DelegateProfiler<string>(s => seen.Add(s), "fast", arguments).Action();
                // The bound int 120 is passed to the delegate as the sleep time, which pushes this
                // call past the limit.
                new DelegateProfiler<string, int>((s, ms) => { Thread.Sleep(ms); seen.Add(s); }, "slow", 120, arguments).Action();
                Assert.Equal(new[] { "fast", "slow" }, seen);
                Assert.Single(listener.Lines, line => line.Contains("Too slow:"));

                // Clearing between blocks makes each Assert.Single count only the reports of its
                // own block.
                listener.Lines.Clear();
                EventHandler<EventArgs> handlers = (o, e) => seen.Add("first");
                handlers += (o, e) => { Thread.Sleep(120); seen.Add("second"); };
                // Both subscribers run in subscription order, and exactly one report is expected
                // for this call.
                new EventProfiler<EventArgs>(handlers, arguments).Call(this, EventArgs.Empty);
                Assert.Equal(new[] { "fast", "slow", "first", "second" }, seen);
                Assert.Single(listener.Lines, line => line.Contains("Too slow:"));

                listener.Lines.Clear();
                // Reports are tagged with the profiler's name, so the asserts below filter on it.
                var profiler = new ThresholdProfiler("LA.Invoke", 50);
                using (profiler.CreateSample())
                {
                }
                // An empty sample ends well under 50 ms, so no line with the name is written.
                Assert.DoesNotContain(listener.Lines, line => line.Contains("LA.Invoke"));
                using (profiler.CreateSample())
                {
                    Thread.Sleep(120);
                }
                // Disposing the sample after 120 ms produces the one report.
                Assert.Single(listener.Lines, line => line.Contains("LA.Invoke"));
            }
            finally
            {
                // Removing the listener in finally keeps a failed assertion from leaving it
                // attached.
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void MediaKindIsGuessedFromThePathsOrTheGivenExtension()
        {
            // Upper-case JPG still matches, and the directory part is ignored.
            Assert.Equal(MediaKind.Image, FileExtensions.GuessMediaKindByExtension(@"C:\Photos\IMG_0001.JPG"));
            // A bare extension with its dot is accepted as input.
            Assert.Equal(MediaKind.Video, FileExtensions.GuessMediaKindByExtension(".m2ts"));
            // The dot in the folder a.b is not taken as the extension; .flac in the file name
            // decides.
            Assert.Equal(MediaKind.Audio, FileExtensions.GuessMediaKindByExtension("/music/a.b/track.flac"));
            Assert.Equal(MediaKind.None, FileExtensions.GuessMediaKindByExtension("notes.txt"));
            // A media extension on a folder does not count when the file name itself has none.
            Assert.Equal(MediaKind.None, FileExtensions.GuessMediaKindByExtension("/music/a.mp3/readme"));
            Assert.Equal(MediaKind.None, FileExtensions.GuessMediaKindByExtension(null));
        }

        [Fact]
        public void PropertyContainer_GivesNoTimeForAMissingOrUnreadableDate()
        {
            var container = new PropertyContainer();
            var taken = PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.ItemCreationDate);
            Assert.False(container.HasProperty(taken));
            // A missing key gives DateTime.MinValue as the no-time value rather than throwing.
            Assert.Equal(DateTime.MinValue, container.GetTimestamp(taken));
            container.SetString(taken, "no date");
            // Text that cannot be read as a date also gives MinValue.
            Assert.Equal(DateTime.MinValue, container.GetTimestamp(taken));
            container.SetString(taken, "2019-07-01T10:00:00Z");
            // ISO 8601 text ending in Z is read as that UTC instant. Comparing after
            // ToUniversalTime keeps the check independent of the kind the container returns.
            Assert.Equal(new DateTime(2019, 7, 1, 10, 0, 0, DateTimeKind.Utc), container.GetTimestamp(taken).ToUniversalTime());
            container.SetDouble(taken, 2.5);
            // A value stored as a double can be read back as text, so 2.5 comes out as "2.5".
            Assert.Equal("2.5", container.GetString(taken));
        }

        [Fact]
        public void SafeLastWriteTime_StampsAFile_AndGivesMinValueWhereThereIsNone()
        {
            // A unique temp name avoids clashes between runs, and the .jpg extension is kept.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllText(path, "x");
            try
            {
                var stamp = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
                path.SafeSetLastWriteTimeUtc(stamp);
                // The stamp reads back exactly, so setting and getting use the same UTC time.
                Assert.Equal(stamp, path.SafeGetLastWriteTimeUtc());
            }
            finally
            {
                File.Delete(path);
            }
            // Once the file is deleted the getter gives MinValue, and the setter on the missing
            // path is expected to return without an exception.
            Assert.Equal(DateTime.MinValue, path.SafeGetLastWriteTimeUtc());
            path.SafeSetLastWriteTimeUtc(DateTime.UtcNow);
        }

        [Fact]
        public void PropertyKey_IsNamedByItsFirstName_NotByAnAliasOfTheSameNumber()
        {
            Assert.Equal("IPTCCopyright", PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.ExtendedPropertyKey.Copyright).PropertyName);
            Assert.Equal("ItemCreationDate", PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.ItemCreationDate).PropertyName);
            // A custom key keeps its given text as its name.
            Assert.Equal("rating2", PropertyKeyFactory.CreateFromCustomKey("rating2").PropertyName);
        }
    }
}
