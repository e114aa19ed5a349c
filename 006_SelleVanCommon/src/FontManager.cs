using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace SelleVan.Common
{
    /// <summary>
    /// The fonts and text styles the text editor offers: the font families installed on the
    /// system, by name, and the text-style templates with their preview images. No template set
    /// ships with the program's files, so the template lists stay empty.
    /// </summary>
    public static class FontManager
    {
        private static List<string> _fontFamilies;
        private static readonly List<FontTemplate> _fontTemplates = new List<FontTemplate>();
        private static readonly List<ImageSource> _templateImages = new List<ImageSource>();

        /// <summary>
        /// The names of the installed font families, sorted; read once.
        /// </summary>
        public static IList<string> FontFamilies
        {
            get
            {
                if (_fontFamilies == null)
                {
                    _fontFamilies = Fonts.SystemFontFamilies
                                         .Select(family => family.Source)
                                         .Distinct()
                                         .OrderBy(name => name)
                                         .ToList();
                }
                return _fontFamilies;
            }
        }

        public static IList<FontTemplate> FontTemplates
        {
            get { return _fontTemplates; }
        }

        public static IList<ImageSource> TemplateImages
        {
            get { return _templateImages; }
        }
    }
}
