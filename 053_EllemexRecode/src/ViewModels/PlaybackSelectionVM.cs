/*
 * Exposes the titles a playback view model offers. It returns either all of them or only the title
 * currently playing, and the filter is applied each time Titles is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.Encoding;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// What the playback offers to choose from: the title playing, or all viewable titles.
    /// </summary>
    public class PlaybackSelectionVM
    {
        private readonly MasterPlaybackVM _playback;
        private readonly bool _currentTitleOnly;

        public PlaybackSelectionVM(MasterPlaybackVM playback, bool currentTitleOnly)
        {
            _playback = playback;
            _currentTitleOnly = currentTitleOnly;
        }

        public IEnumerable<PttItem> Titles
        {
            get
            {
                var titles = _playback.Titles ?? Enumerable.Empty<PttItem>();
                // ReferenceEquals matches only the very object reported as playing, so an equal
                // but distinct instance is not selected. With no current title, the filtered
                // result is empty.
                return _currentTitleOnly ? titles.Where(t => ReferenceEquals(t, _playback.CurrentlyPlayingTitle)) : titles;
            }
        }
    }
}
