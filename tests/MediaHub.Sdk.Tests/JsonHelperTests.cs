/*
 * Checks that JSON written by JsonHelper reads back, and that device-style JSON reads whole.
 * SerializeJSObject writes a dictionary to a TextWriter, and DeserializeJSObject fills a
 * dictionary the caller supplies from a TextReader.
 */
using System.Collections.Generic;
using System.IO;
using Elnolin.Sdk.Helper;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The JSON of the Wi-Fi device messages: what is written reads back, and what a device sends is read whole.
    /// </summary>
    public class JsonHelperTests
    {
        /// <summary>
        /// Fills a fresh dictionary on each call, so keys from another test never leak in. Arrays
        /// come back as IList&lt;object&gt;, which the cast in EmptyItemList_ReadsAsEmpty relies
        /// on.
        /// </summary>
        private static IDictionary<string, object> Read(string json)
        {
            var jsObject = new Dictionary<string, object>();
            JsonHelper.DeserializeJSObject(jsObject, new StringReader(json));
            return jsObject;
        }

        [Fact]
        public void NameWithAQuote_IsWritten_SoTheNextValueReadsBack()
        {
            var writer = new StringWriter();
            JsonHelper.SerializeJSObject(new Dictionary<string, object> { { "name", "12\" vinyl.mp3" }, { "id", 108 } }, writer);

            // 108 is written as an int but expected back as 108L, so whole numbers read as long.
            // The escaped quote inside the name must not end the string early, or "id" would not
            // read back.
            Assert.Equal(108L, Read(writer.ToString())["id"]);
        }

        [Fact]
        public void EmptyItemList_ReadsAsEmpty()
        {
            var items = (IList<object>)Read("{\"items\": [], \"ret\": 0}")["items"];

            Assert.Empty(items);
        }

        [Fact]
        public void FractionalNumber_KeepsItsValue()
        {
            Assert.Equal(2.5, Read("{\"duration\": 2.5}")["duration"]);
        }
    }
}
