using System.Linq;
using Elnolin.Sdk.Helper;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The list views' item collection keeps the items it was built with when more are added.
    /// </summary>
    public class CustomObservableCollectionTests
    {
        [Fact]
        public void AddRange_AfterBuildingWithItems_KeepsThemAndSkipsDuplicates()
        {
            var collection = new CustomObservableCollection<string>(new[] { "a", "b" });

            collection.AddRange(new[] { "b", "c" });

            Assert.Equal(new[] { "a", "b", "c" }, collection.ToArray());
        }
    }
}
