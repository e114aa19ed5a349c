namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Identifies one metadata property of a media object.
    /// </summary>
    public interface IPropertyKey
    {
        /// <summary>
        /// The number of the predefined or extended key (0 for a custom key).
        /// </summary>
        int Key { get; }

        /// <summary>
        /// The key's name: the name of its predefined or extended key (e.g. "IPTCCopyright"), or
        /// the name of a custom key.
        /// </summary>
        string PropertyName { get; }
    }
}
