/*
 * Carries the previous and the new movie setting as a payload that cannot be changed after
 * construction. Either may be null, because the constructor stores whatever it is given without
 * checks.
 */
using System;
using SelleVan.MovieOption.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// The movie settings changed from OldSetting to NewSetting.
    /// </summary>
    public class MovieOptionChangedEventArgs : EventArgs
    {
        public MovieOptionChangedEventArgs(IMovieSetting oldSetting, IMovieSetting newSetting)
        {
            OldSetting = oldSetting;
            NewSetting = newSetting;
        }

        public IMovieSetting OldSetting { get; private set; }

        public IMovieSetting NewSetting { get; private set; }
    }
}
