using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class ChangeIndexTests
    {
        [Fact]
        public void ChangeIndexesTheLibraryCaused_AreStoredAsTheRunsTheyForm()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                // 14 joins the single 15 in front of the run 17-18: index 16 stays out.
                library.AddToGmdsChangeIndexSetsCausedByMe(new long[] { 15, 17, 18, 14 });
                // 4 joins the single 5 right in front of the run 6-8: one run 4-8.
                library.AddToGmdsChangeIndexSetsCausedByMe(new long[] { 5, 7, 8, 6, 4 });
                library.SaveChangeIndexes();
                library.Save(true);

                Assert.Equal("P:4-9,14-16,17-19,S:", library.ReadConfigurationValue("Smm.ChangeIndexSetsCausedByMe", (string)null));
            }
        }
    }
}
