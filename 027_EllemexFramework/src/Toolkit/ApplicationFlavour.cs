namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Represent an application flavour type.
    /// </summary>
    public enum ApplicationFlavour
    {
        /// <summary>Reserved</summary>
        Full = 0,
        /// <summary>Reserved</summary>
        Lite,
        /// <summary>Reserved</summary>
        Essentials,
        /// <summary>Reserved</summary>
        Trial,
        /// <summary>Reserved</summary>
        Free,
        /// <summary>Reserved</summary>
        Show,
        /// <summary>Reserved</summary>
        Regular,

        // The names the browser reads the flavour under.
        kEssentials = Essentials,
        kTrial = Trial
    }
}
