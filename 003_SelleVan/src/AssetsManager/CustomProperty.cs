namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The file of a custom effect: the settings saved under its name.
    /// </summary>
    public class CustomProperty
    {
        public SelleVan.Editing.EffectProperty EffectProperty;
    }
}
