/*
 * Finds a video codec, a codec profile and a video API in a file name by matching
 * regular-expression tables. In each table, a label is paired with its alternative patterns.
 * DetectVideoCodec searches the codec table first. Only when that yields a value does it search
 * for a profile, and then only in the text after the codec match. The API search runs separately
 * on the whole name. Results are left in Codec, Profile and API.
 */
using System.Collections.Generic;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    //http://en.wikipedia.org/wiki/DivX
    //Divx image: VGA, 640 × 480; HD720: 1280 × 720; HD1080: 1920 × 1080
    //http://en.wikipedia.org/wiki/ISO/IEC_14496-2
    //Simple Profile (Level 0, Level 1 to Level 6)
    //Advanced Simple Profile
    //http://en.wikipedia.org/wiki/DivX_profiles
    //http://en.wikipedia.org/wiki/MPEG-4_Part_2#Profiles_and_levels
    //http://en.wikipedia.org/wiki/Xvid
    //http://www.xvid.org/XviD-Codec-FAQ2003.111.0.html
    //http://wiki.xvid.org/Source_%28RFC_1%29
    //http://en.wikipedia.org/wiki/H264
    //idc: http://forum.videohelp.com/threads/272094-AVC-and-x264-musings-about-codecs-profile-idc-level
    //http://sourceforge.net/p/iptvsimple/bugs/197/
    //http://forum.videohelp.com/threads/350477-Previewing-H264-HD-files-in-Win-7

    //https://forum.xbmc.org/showthread.php?tid=163233

    public class VideoCodec
    {
        /// <summary>
        /// Text scanned by every pattern; set once by the constructor.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Any alternative in a list reports its label. For example, "x-264-AVC", "h264" and
        /// "AVCHD" all fall under "h264", while "Rv" followed by two digits falls under "Real".
        /// </summary>
        private List<KeyValuePair<string, List<string>>> videoCodecpatterns = new List<KeyValuePair<string,List<string>>>
        {
            //http://en.wikipedia.org/wiki/RealMedia 
            //http://support.real.com/help/platform/produce/d-2.0/en/produce-create-0344.html
            new KeyValuePair<string,List<string>>("Real", new List<string>{"Rv\\d{2}"}),
            new KeyValuePair<string,List<string>>("Mpeg2", new List<string>{"Mpeg2"}),
            new KeyValuePair<string,List<string>>("DivX", new List<string>{"DVDivX", "DivX"}),
            new KeyValuePair<string,List<string>>("XviD", new List<string>{"XviD"}),
            new KeyValuePair<string,List<string>>("h264", new List<string>{"[hx]-?264(?:-?AVC(HD)?)?", "MPEG-?4(?:-?AVC(HD)?)", "AVCHD"}),
            new KeyValuePair<string,List<string>>("h265", new List<string>{"[hx]-?265(?:-?HEVC)?", "HEVC"})
        };

        /// <summary>
        /// Profile labels. Because this table is applied only after the codec match, a profile word
        /// that appears before the codec is not reported.
        /// </summary>
        private List<KeyValuePair<string, List<string>>> videoProfilePattens = new List<KeyValuePair<string, List<string>>>
        {
            new KeyValuePair<string,List<string>>("10bit", new List<string>{"10.?bit", "Hi10P"}),
            new KeyValuePair<string,List<string>>("8bit", new List<string>{"8.?bit"}),
            new KeyValuePair<string,List<string>>("BP", new List<string>{"BP"}),
            new KeyValuePair<string,List<string>>("XP", new List<string>{"XP","EP"}),
            new KeyValuePair<string,List<string>>("MP", new List<string>{"MP"}),
            new KeyValuePair<string,List<string>>("HP", new List<string>{"HP", "HiP"}),
            new KeyValuePair<string,List<string>>("Hi422P", new List<string>{"Hi422P"}),
            new KeyValuePair<string,List<string>>("Hi444PP", new List<string>{"Hi444PP"})
        };

        private List<KeyValuePair<string, List<string>>> videoAPIPattens = new List<KeyValuePair<string, List<string>>>
        {
            new KeyValuePair<string, List<string>>("DXVA", new List<string> { "DXVA" })
        };



        public VideoCodec(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// DetectVideoCodec treats the helper's result as possibly null. When no codec is found,
        /// Profile is not assigned at all.
        /// </summary>
        public MovieProperty Codec { get; set; }
        public MovieProperty Profile { get; set; }
        public MovieProperty API { get; set; }

        public void DetectVideoCodec()
        {
            var codecProperties = PropertyDetectHelper.Detect(this.fileName, "VideoCodec", this.videoCodecpatterns);
            MovieProperty codecProperty = PropertyDetectHelper.GetTheBestPropertyValue(this.fileName, codecProperties);
            this.Codec = codecProperty;
            //only detect profile when has codec
            if (this.Codec != null)
            {
                // The profile text starts right after the codec match; what precedes it is blanked so
                // that the profile keeps its index in the name. For "Show.x264.Hi10P.mkv", the match
                // "x264" at index 5 with length 4 leaves nine backslashes and ".Hi10P.mkv".
                int start = codecProperty.ValueGroup.Index;
                int lenth = codecProperty.ValueGroup.Length;
                // When the codec match ends the name, the suffix is empty and the profile search
                // sees only backslashes.
                string tmp1 = new string('\\', start + lenth) + this.fileName.Substring(start + lenth);
                var profileProperties = PropertyDetectHelper.Detect(tmp1, "VideoProfile", this.videoProfilePattens);
                MovieProperty profileProperty = PropertyDetectHelper.GetTheBestPropertyValue(tmp1, profileProperties);
                this.Profile = profileProperty;
            }

            // The API is looked up whether or not a codec was found.
            var apiProperties = PropertyDetectHelper.Detect(this.fileName, "VideoAPI", this.videoAPIPattens);
            MovieProperty apiProperty = PropertyDetectHelper.GetTheBestPropertyValue(this.fileName, apiProperties);
            this.API = apiProperty;
        }
    }
}
