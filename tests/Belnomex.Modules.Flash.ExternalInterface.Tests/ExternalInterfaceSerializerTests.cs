/*
 * Round-trip tests for ExternalInterfaceSerializer. Arguments are encoded into an invoke XML
 * string, decoded back into an ExternalInterfaceCall and read by index and type. The tests also
 * fix that array properties decode in id order, that base64 text reads as bytes, and that bad
 * input raises FormatException or ArgumentException.
 */
using System;
using System.Collections;
using Xunit;

namespace Belnomex.Modules.Flash.ExternalInterface.Tests
{
    public class ExternalInterfaceSerializerTests
    {
        [Fact]
        public void InvokeRoundTripsItsArguments()
        {
            // The string carries XML special characters to prove that escaping survives the round
            // trip. The other values cover a number, both booleans, null, an array and a
            // hashtable.
            var arguments = new object[] { "a <b> & 'c'", 2.5, true, false, null, new[] { "x", "y" }, new Hashtable { { "k", 7 } } };

            string xml = ExternalInterfaceSerializer.EncodeInvoke("onTest", arguments);
            ExternalInterfaceCall call = ExternalInterfaceSerializer.DecodeInvoke(xml);

            Assert.StartsWith("<invoke name=\"onTest\" returntype=\"xml\"><arguments><string>", xml);
            Assert.Equal("onTest", call.FunctionName);
            Assert.Equal("a <b> & 'c'", call.GetArgument<string>(0));
            Assert.Equal(2.5, call.GetArgument<double?>(1));
            Assert.True(call.GetArgument<bool>(2));
            Assert.False(call.GetArgument<bool>(3));
            Assert.Null(call.GetArgument<string>(4));
            Assert.Equal(new ArrayList { "x", "y" }, call.GetArgument<ArrayList>(5));
            // The integer 7 comes back as the double 7.0, and the string array comes back as an
            // ArrayList.
            Assert.Equal(7.0, call.GetArgument<Hashtable>(6)["k"]);
            // Arguments the module leaves out read as default.
            Assert.Null(call.GetArgument<double?>(7));
        }

        [Fact]
        public void ResultsDecodeArraysInIdOrderAndBinaryFromBase64()
        {
            object result = ExternalInterfaceSerializer.DecodeResult(
                "<array><property id=\"1\"><string>b</string></property><property id=\"0\"><number>1e2</number></property></array>");
            // The property with id 0 appears second in the XML but first in the list, and 1e2 is
            // read as 100.0.
            Assert.Equal(new ArrayList { 100.0, "b" }, result);
            Assert.Null(ExternalInterfaceSerializer.DecodeResult(null));
            Assert.Equal(true, ExternalInterfaceSerializer.DecodeResult(ExternalInterfaceSerializer.EncodeResult(true)));

            var call = ExternalInterfaceSerializer.DecodeInvoke("<invoke name=\"f\"><arguments><string>AQID</string><number>3</number></arguments></invoke>");
            Assert.Equal(new byte[] { 1, 2, 3 }, call.GetBinaryArgument(0));
            // A number element read as a string yields its text.
            Assert.Equal("3", call.GetArgument<string>(1));
        }

        [Theory]
        [InlineData("<invoke name=\"f\"><arguments>")]
        [InlineData("<call name=\"f\"/>")]
        [InlineData("<invoke name=\"f\"><arguments><date>0</date></arguments></invoke>")]
        [InlineData("<invoke name=\"f\"><arguments><number>x</number></arguments></invoke>")]
        [InlineData("<invoke name=\"f\"><arguments><array><property id=\"0\"/></array></arguments></invoke>")]
        public void MalformedRequestsThrowFormatException(string xml)
        {
            // Assert.Throws requires the exact type, so even the truncated XML must surface as
            // FormatException and not as XmlException.
            Assert.Throws<FormatException>(() => ExternalInterfaceSerializer.DecodeInvoke(xml));
        }

        [Fact]
        public void ValuesWithNoEncodingAreRefused()
        {
            Assert.Throws<ArgumentException>(() => ExternalInterfaceSerializer.EncodeInvoke("f", new object[] { new object() }));
        }
    }
}
