// Stand-in for the engine's effect catalogue (COM) behind NEEPro.IEffectManager. No effect plug-in can be loaded here, so the catalogue is empty and no text is translated.
namespace NEEPro
{
    public class EffectManager : IEffectManager
    {
        public uint LanguageID { get; set; }

        public uint CategoryCount
        {
            get { return 0; }
        }

        public string PluginFolder { get; private set; }

        public void LoadPlugins(string folder)
        {
            PluginFolder = folder;
        }

        public IEffectCategory GetCategory(uint index)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }

        public string GetTranslateString(string textId)
        {
            return string.Empty;
        }
    }
}
