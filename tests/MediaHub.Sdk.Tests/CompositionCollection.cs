using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// Tests that replace CompositionHelper.Default (one static container) run one after another.
    /// </summary>
    [CollectionDefinition(Name)]
    public class CompositionCollection
    {
        public const string Name = "CompositionHelper.Default";
    }
}
