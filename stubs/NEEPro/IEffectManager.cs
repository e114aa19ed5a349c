// Stand-in for NEEPro.IEffectManager of the maker's editing engine (COM interop): the catalogue of effect plug-ins, by category.
namespace NEEPro
{
    public interface IEffectManager
    {
        uint LanguageID { get; set; }

        uint CategoryCount { get; }

        void LoadPlugins(string folder);

        IEffectCategory GetCategory(uint index);

        string GetTranslateString(string textId);

        uint GetFontFamilySize();

        string GetFontNameByIndex(uint index);
    }
}
