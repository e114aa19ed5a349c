namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The status of the Face2.0 data comparing with MediaLibrary.
    /// </summary>
    public enum FaceUpgradeState
    {
        /// <summary>
        /// Nothing changed
        /// </summary>
        None = 0,

        /// <summary>
        /// The Face data has been upgraded.
        /// </summary>
        FaceUpgraded = 1,

        /// <summary>
        /// The Person data has been upgraded.
        /// </summary>
        PersonUpgrade = 2
    }
}
