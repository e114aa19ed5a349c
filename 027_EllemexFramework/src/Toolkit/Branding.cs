namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Represent a branding type.
    /// </summary>
    public enum Branding
    {
        /// <summary>Default</summary>
        None,
        /// <summary>Ellemex Essentials</summary>
        NeutralSuite,
        /// <summary>Ellemex Backup &amp; Burn</summary>
        BackItUpAndBurnSuite,
        /// <summary>Ellemex Multimedia Suite</summary>
        MultimediaSuite,
        /// <summary>Ellemex Vision Xtra</summary>
        VisionXtraSuite,
        /// <summary>Debug</summary>
        DebugSuite
    }
}
