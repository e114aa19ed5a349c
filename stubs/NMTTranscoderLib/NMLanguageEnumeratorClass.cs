// Stand-in for the NMT transcoder COM library: the languages the engine knows for streams, from
// the neutral cultures of this machine (ISO 639-1, ISO 639-2/B and /T codes, English name).
using System.Globalization;
using System.Linq;

namespace NMTTranscoderLib
{
    public class NMLanguageEnumeratorClass
    {
        private readonly CultureInfo[] _cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
            .Where(c => c.TwoLetterISOLanguageName.Length == 2 && c.ThreeLetterISOLanguageName.Length == 3)
            .GroupBy(c => c.TwoLetterISOLanguageName).Select(g => g.First()).ToArray();

        public int Count { get { return _cultures.Length; } }

        public void GetLanguageByIndex(int index, out string iso639Alpha2, out string otherCode, out string iso639Alpha3B, out string iso639Alpha3T, out string name)
        {
            var culture = _cultures[index];
            iso639Alpha2 = culture.TwoLetterISOLanguageName;
            otherCode = culture.ThreeLetterWindowsLanguageName;
            iso639Alpha3T = culture.ThreeLetterISOLanguageName;
            iso639Alpha3B = culture.ThreeLetterISOLanguageName;
            name = culture.EnglishName;
        }
    }
}
