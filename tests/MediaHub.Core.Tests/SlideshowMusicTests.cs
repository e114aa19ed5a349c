/*
 * Calls the internal AddAudioInLoop by reflection with one music item of zero length. It checks
 * that the call returns and adds nothing to the timeline track.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using NEE;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class SlideshowMusicTests
    {
        /// <summary>
        /// Own music looped under a slideshow (MovieWizardExtensions.AddAudioInLoop, internal, reached through
        /// SlideshowsFactory): music items of zero duration fill nothing, and the call returns.
        /// </summary>
        [Fact]
        public void MusicOfZeroLengthEndsTheLoop()
        {
            // The overload is chosen by its exact parameter types: a timeline track, the music
            // items and the span to fill.
            var addAudioInLoop = typeof(Elnolin.DataModel.SlideshowsFactory).Assembly.GetType("Elnolin.DataModel.MovieWizardExtensions")
                .GetMethod("AddAudioInLoop", BindingFlags.Static | BindingFlags.NonPublic, null,
                    new[] { typeof(INeTimelineTrack), typeof(IEnumerable<IUIMediaItem>), typeof(REFERENCE_TIME_SPAN) }, null);
            var track = new NeTimelineTrackClass();
            var music = new IUIMediaItem[] { new GenericMediaItem("song.mp3", false) };
            // The span covers one minute, in ticks.
            var span = new REFERENCE_TIME_SPAN { StartTime = 0, StopTime = TimeSpan.FromMinutes(1).Ticks };

            // An empty composition container replaces the default for the call and is restored in
            // finally.
            var previous = CompositionHelper.OverrideDefault(new CompositionHelper { Container = new CompositionContainer() });
            try
            {
                // The call runs on a task, so a loop that never ends fails the test after 20
                // seconds instead of hanging it.
                var run = System.Threading.Tasks.Task.Run(() => addAudioInLoop.Invoke(null, new object[] { track, music, span }));

                Assert.True(run.Wait(TimeSpan.FromSeconds(20)));
                // No source was added for the zero-length item.
                Assert.Equal(0, track.SourcesCount);
            }
            finally
            {
                CompositionHelper.OverrideDefault(previous);
            }
        }
    }
}
