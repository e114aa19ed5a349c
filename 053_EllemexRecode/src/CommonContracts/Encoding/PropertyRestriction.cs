namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// How the values of an encoder property are restricted.
    /// </summary>
    public enum PropertyRestriction
    {
        Unrestricted,
        Unsupported,
        Range,
        List,
        /// <summary>
        /// The same restriction as List: the property takes the listed values only.
        /// </summary>
        SupportedValues = List
    }
}
