namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// One key/value row of the Configuration table
    /// </summary>
    class DBConfiguration
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
