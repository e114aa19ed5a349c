// Stand-in for the engine's effect catalogue (COM) behind NEEPro.IEffectManager. No effect plug-in can be loaded here, so the catalogue is empty and no text is translated; the fonts are the families installed here.
namespace NEEPro
{
    public class EffectManager : IEffectManager
    {
        public uint LanguageID { get; set; }

        public uint CategoryCount
        {
            get { return 0; }
        }

        public void LoadPlugins(string folder)
        {
        }

        public IEffectCategory GetCategory(uint index)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }

        public string GetTranslateString(string textId)
        {
            return string.Empty;
        }

        private string[] fontNames;

        /// <summary>The text engine draws with the font families installed on this machine.</summary>
        public uint GetFontFamilySize()
        {
            if (fontNames == null)
            {
                using (System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection())
                {
                    fontNames = System.Array.ConvertAll(fonts.Families, family => family.Name);
                }
            }
            return (uint)fontNames.Length;
        }

        public string GetFontNameByIndex(uint index)
        {
            if (index >= GetFontFamilySize())
            {
                throw new System.ArgumentOutOfRangeException("index");
            }
            return fontNames[index];
        }
    }
}
