namespace Ellemex.Framework.UXLibrary.Skins
{
    /// <summary>
    /// A named skin of the default controls.
    /// </summary>
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
