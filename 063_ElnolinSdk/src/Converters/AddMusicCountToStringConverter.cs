/*
 * Supplies the "add" wording of the one-song and many-songs format strings to the inherited
 * MusicCountToStringConverter.
 */
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Converters
{
    public class AddMusicCountToStringConverter : MusicCountToStringConverter
    {
        protected override string ManySongsFormatString => Strings.IDS_ADD_MANY_SONGS;
        protected override string OneSongFormatString => Strings.IDS_ADD_ONE_SONG;
    }
}
