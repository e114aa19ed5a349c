namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// Settings for a scanner
    /// </summary>
    internal interface IScannerSettings
    {
        /// <summary>
        /// Instance of a folder filter
        /// </summary>
        INodeFilter NodeFilter { get; }
    }
}
