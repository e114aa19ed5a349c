/*
 * Lists subtitle formats and sorts them into kinds: IsTextSubtitleFormat is true for the four text
 * formats and false for Dvd_Subpicture and Unknown.
 */
namespace Ellemex.Recode.Encoding.PTT.Helpers
{
    using System.Text;

    internal class Subtitles
    {
        public enum SubtitleFormat
        {
            /// <summary>
            /// Unknown is zero, so a default-initialised value reads as unknown.
            /// </summary>
            Unknown = 0,
            Dvd_Subpicture,
            Text_Utf8,
            Text_Srt,
            Text_Ssa,
            Text_Ass,
        }
        public static bool IsTextSubtitleFormat(SubtitleFormat format)
        {
            return format == SubtitleFormat.Text_Utf8
                || format == SubtitleFormat.Text_Srt
                || format == SubtitleFormat.Text_Ssa
                || format == SubtitleFormat.Text_Ass
                ;
        }
    }
}
