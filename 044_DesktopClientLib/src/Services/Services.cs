/*
 * Static wrappers that turn each remote operation into one HTTP request and return the decoded
 * reply. Every method follows the same path. It builds an empty ServiceQueryParams and forms a
 * relative path of the form ServiceName/operation. It opens a request on the supplied
 * ServiceClient, attaches any query values, headers or body parts, and sends it with GET or POST
 * along with the caller's listener. After checking the response, it reads the content as a stream,
 * a string or an XML-deserialized object, or closes it. No fields are declared, so calls share no
 * state beyond the ServiceClient passed in.
 */
using System;
using DesktopClientLib.ServiceHttpClient;
using System.IO;  
using System.Xml.Serialization;
using System.Xml.Schema;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// Groups the operations under the SerializerTestService path prefix. Every member is static
    /// and takes the client and listener explicitly, so no instance is needed despite the
    /// AbstractService base. The return type decides the read call: scalar results come back as raw
    /// strings, structured types go through ReadAsXmlSerializable, and operations without a result
    /// close the response instead.
    /// </summary>
    public class SerializerTestService : AbstractService
    {
        /// <summary>
        /// Posts a raw stream with a caller-chosen content type and returns the response body as a
        /// stream from Content.Read. Unlike the other methods, the response is neither deserialized
        /// nor closed here, so releasing the returned stream is left to the caller.
        /// </summary>
        public static Stream acceptBin(ServiceClient client, String contentType, Stream body, OnReadyStateChangeListener listener)
        {
            // A fresh, empty parameter set is created for each call. Nothing is added to it here,
            // but OpenRequest still receives it, so every request goes through the same open path.
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/acceptBin";
            // The path has no scheme or host and is marked relative; new Uri would throw a
            // UriFormatException if the string were ever made absolute. Joining it to a server
            // address is left to OpenRequest.
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            // The header must be set after OpenRequest and before Send. The odd casing of the name
            // does not matter under HTTP, which treats header names case-insensitively.
            request.AddRequestHeader("content-Type", contentType);
            // The stream is handed to the request under the part name body; this method does not
            // read, copy or dispose it.
            request.AddRequestBody("body", body);
            // The listener is passed through untouched; only after Send returns is the response
            // examined.
            ServiceResponse response = request.Send("POST", listener);
            // The success check comes before any content read, so a failed status is handled
            // before the body is treated as data.
            response.EnsureResponseIsSuccessful();
            return response.Content.Read();
        }
        /// <summary>
        /// Sends a whole view object as the query value data on a GET rather than in a body, so how
        /// that object becomes URL text depends entirely on ServiceQueryParams.Add. The reply is
        /// deserialized back into a view.
        /// </summary>
        public static view acceptDatabase(ServiceClient client, view data, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            _params.Add("data", data);
            String uri = "SerializerTestService/acceptDatabase";
            // Opening and sending are chained because nothing needs to be added to the request
            // between them; the input travels in _params rather than through AddRequestBody.
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<view>();
        }
        /// <summary>
        /// Ships an ArrayDataList as the data query value and expects no result. After the success
        /// check the response is closed without reading its content, so any body the server sends
        /// is discarded.
        /// </summary>
        public static void deserializerArrayPerformance(ServiceClient client, ArrayDataList data, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            _params.Add("data", data);
            String uri = "SerializerTestService/deserializerArrayPerformance";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            // Close takes the place of the content read used elsewhere and is the only cleanup the
            // void operations perform.
            response.Close();
        }
        /// <summary>
        /// Same sequence as deserializerArrayPerformance, with a PSVectorDataList payload and its
        /// own path; nothing is returned.
        /// </summary>
        public static void deserializerVectorPerformance(ServiceClient client, PSVectorDataList data, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            _params.Add("data", data);
            String uri = "SerializerTestService/deserializerVectorPerformance";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            response.Close();
        }
        /// <summary>
        /// Parameterless GET whose XML reply is deserialized as CollectionOfLong; the empty _params
        /// means the request carries no query values.
        /// </summary>
        public static CollectionOfLong getListLong(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/getListLong";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfLong>();
        }
        /// <summary>
        /// Works in the opposite direction from deserializerArrayPerformance: nothing is sent, and
        /// the server's ArrayDataList comes back deserialized from XML.
        /// </summary>
        public static ArrayDataList serializerArrayPerformance(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/serializerArrayPerformance";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<ArrayDataList>();
        }
        /// <summary>
        /// Mirrors serializerArrayPerformance but reads a PSVectorDataList instead.
        /// </summary>
        public static PSVectorDataList serializerVectorPerformance(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/serializerVectorPerformance";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<PSVectorDataList>();
        }
        /// <summary>
        /// Posts a CollectionOfPSTSCouple as the body part and discards the reply by closing it; it
        /// is the only POST operation here with no return value.
        /// </summary>
        public static void testAddCouple(ServiceClient client, CollectionOfPSTSCouple body, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testAddCouple";
            // The request is kept in a variable rather than chained, because the body has to be
            // attached between opening and sending.
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestBody("body", body);
            ServiceResponse response = request.Send("POST", listener);
            response.EnsureResponseIsSuccessful();
            response.Close();
        }
        /// <summary>
        /// GET with no inputs, returning a PSAggregator read from XML.
        /// </summary>
        public static PSAggregator testAggregation(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testAggregation";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<PSAggregator>();
        }
        /// <summary>
        /// Reads the reply through ReadAsXmlSerializable into testBooleanXmlResult, whereas scalar
        /// operations such as testInt return the unparsed string.
        /// </summary>
        public static testBooleanXmlResult testBooleanXml(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testBooleanXml";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<testBooleanXmlResult>();
        }
        /// <summary>
        /// The binary payload comes back wrapped in the XML type buffer, not as a raw stream as in
        /// acceptBin.
        /// </summary>
        public static buffer testBytes(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testBytes";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<buffer>();
        }
        /// <summary>
        /// Returns CollectionOfPSTSAlice. testList calls a different path but deserializes into the
        /// same type.
        /// </summary>
        public static CollectionOfPSTSAlice testCollection(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testCollection";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfPSTSAlice>();
        }
        /// <summary>
        /// Round trip: posts a PSTSAlice as the body part and deserializes the reply into a new
        /// PSTSAlice. The argument object itself is not updated.
        /// </summary>
        public static PSTSAlice testComplexInputParam(ServiceClient client, PSTSAlice body, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testComplexInputParam";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestBody("body", body);
            ServiceResponse response = request.Send("POST", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<PSTSAlice>();
        }
        /// <summary>
        /// Same round trip as testComplexInputParam, for the complextype type.
        /// </summary>
        public static complextype testComplexInputParam2(ServiceClient client, complextype body, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testComplexInputParam2";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestBody("body", body);
            ServiceResponse response = request.Send("POST", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<complextype>();
        }
        /// <summary>
        /// Attaches two body parts, alice and complexType, to one POST; how both are packed into a
        /// single request body is up to ServiceRequest. The result is returned as plain text.
        /// </summary>
        public static String testComplexInputParams(ServiceClient client, PSTSAlice alice, complextype complexType, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testComplexInputParams";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            // The part names must match what the server expects for each parameter. The two
            // AddRequestBody calls add the parts in this order, alice first.
            request.AddRequestBody("alice", alice);
            request.AddRequestBody("complexType", complexType);
            ServiceResponse response = request.Send("POST", listener);
            response.EnsureResponseIsSuccessful();
            // ReadAsString returns the body text as it is; this method does no parsing or
            // trimming.
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// GET-only counterpart of testComplexInputParam2: nothing is sent, and a complextype is
        /// read back.
        /// </summary>
        public static complextype testComplexType(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testComplexType";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<complextype>();
        }
        /// <summary>
        /// GET-only counterpart of testComplexInputParam, reading a PSTSAlice.
        /// </summary>
        public static PSTSAlice testComplexType2(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testComplexType2";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<PSTSAlice>();
        }
        /// <summary>
        /// Only the body is returned, deserialized as Value. This method does not read or expose
        /// the response headers, so callers cannot see them through this wrapper.
        /// </summary>
        public static Value testCustomResponseHeaders(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testCustomResponseHeaders";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<Value>();
        }
        /// <summary>
        /// The numeric result is left as a string. Callers that need a double must parse it
        /// themselves, because no culture or format is applied here.
        /// </summary>
        public static String testDouble(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testDouble";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// Like testDouble, returns the raw text rather than a float.
        /// </summary>
        public static String testFloat(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testFloat";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// Sends two integers and a string as the query values int1, int2 and string1 on a GET and
        /// returns the reply text. How all three are formatted and escaped, including a null
        /// string1, depends on ServiceQueryParams.
        /// </summary>
        public static String testInputParams(ServiceClient client, System.Int32 int1, System.Int32 int2, String string1, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            // The keys are added in this order; whether that order survives into the query string
            // depends on ServiceQueryParams.
            _params.Add("int1", int1);
            _params.Add("int2", int2);
            _params.Add("string1", string1);
            String uri = "SerializerTestService/testInputParams";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// Returns the reply as text. testInteger below calls a separate path with the same
        /// handling.
        /// </summary>
        public static String testInt(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testInt";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        public static String testInteger(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testInteger";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// An array of integers arrives as XML and is deserialized into ArrayOfInteger, unlike the
        /// single-value operations that return text.
        /// </summary>
        public static ArrayOfInteger testIntegerArray(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testIntegerArray";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<ArrayOfInteger>();
        }
        /// <summary>
        /// Reads an integer wrapped in XML into PSIntegerXml rather than as plain text.
        /// </summary>
        public static PSIntegerXml testIntegerXml(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testIntegerXml";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<PSIntegerXml>();
        }
        public static CollectionOfPSTSAlice testList(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testList";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfPSTSAlice>();
        }
        /// <summary>
        /// No parsing is done, so the text is returned exactly as received, whatever number it
        /// holds.
        /// </summary>
        public static String testLong(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testLong";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// Reads a collection of longs into CollectionOfMyLong; getListLong uses CollectionOfLong
        /// instead.
        /// </summary>
        public static CollectionOfMyLong testLongs(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testLongs";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfMyLong>();
        }
        /// <summary>
        /// The only operation whose input goes into the path rather than the query or the body.
        /// </summary>
        public static String testParamInPath(ServiceClient client, System.Int32 iParamValue, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testParamInPath/{iParamValue}";
            // The placeholder is replaced with the integer's ToString text. For an iParamValue of
            // 42 the path becomes SerializerTestService/testParamInPath/42, and for -7 it ends in
            // /-7. Replace swaps every occurrence, and the template holds exactly one.
            uri = uri.Replace("{iParamValue}", iParamValue.ToString());
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// Posts a byteArray body and reads the server's answer as testSetBytesRetVal.
        /// </summary>
        public static testSetBytesRetVal testSetBytes(ServiceClient client, byteArray body, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testSetBytes";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestBody("body", body);
            ServiceResponse response = request.Send("POST", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<testSetBytesRetVal>();
        }
        /// <summary>
        /// Sends map entries as CollectionOfPSTSMapEntry and receives a SetStringMapBoolean.
        /// testStringMap below returns the same entry type.
        /// </summary>
        public static SetStringMapBoolean testSetStringMap(ServiceClient client, CollectionOfPSTSMapEntry body, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testSetStringMap";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestBody("body", body);
            ServiceResponse response = request.Send("POST", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<SetStringMapBoolean>();
        }
        /// <summary>
        /// Plain-text string result, returned without any XML handling.
        /// </summary>
        public static String testString(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testString";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
        /// <summary>
        /// testStringArray and testStringArray2 differ only in their path, and both deserialize
        /// into ArrayOfString.
        /// </summary>
        public static ArrayOfString testStringArray(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringArray";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<ArrayOfString>();
        }
        public static ArrayOfString testStringArray2(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringArray2";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<ArrayOfString>();
        }
        /// <summary>
        /// Four operations share this shape and all read CollectionOfString: testStringArrayList,
        /// testStringCollection, testStringList and testStringList2. Only the path differs, so any
        /// difference in content comes from the server.
        /// </summary>
        public static CollectionOfString testStringArrayList(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringArrayList";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfString>();
        }
        public static CollectionOfString testStringCollection(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringCollection";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfString>();
        }
        public static CollectionOfString testStringList(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringList";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfString>();
        }
        public static CollectionOfString testStringList2(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringList2";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfString>();
        }
        /// <summary>
        /// Returns the server's map as a CollectionOfPSTSMapEntry, the same type testSetStringMap
        /// sends.
        /// </summary>
        public static CollectionOfPSTSMapEntry testStringMap(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringMap";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<CollectionOfPSTSMapEntry>();
        }
        /// <summary>
        /// Reads an XML-wrapped string into testStringXmlResult, in contrast to testString, which
        /// returns plain text.
        /// </summary>
        public static testStringXmlResult testStringXml(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "SerializerTestService/testStringXml";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<testStringXmlResult>();
        }
        /// <summary>
        /// Fetches the service description document as text. The caller-supplied host value is set
        /// as the Host header on this request and is not checked for null or empty here.
        /// </summary>
        public static String service_wadl(ServiceClient client, String host, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            // The dot in service.wadl is kept literally as part of the last path segment.
            String uri = "SerializerTestService/service.wadl";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestHeader("host", host);
            ServiceResponse response = request.Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
    }
    /// <summary>
    /// A second service under the PowerManagerService prefix, using the same static, stateless call
    /// pattern. It exposes one data operation plus its own service description.
    /// </summary>
    public class PowerManagerService : AbstractService
    {
        /// <summary>
        /// GET with no inputs. The reply is deserialized into BatteryStatus, and the success check
        /// runs before deserialization.
        /// </summary>
        public static BatteryStatus getBatteryStatus(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "PowerManagerService/getBatteryStatus";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<BatteryStatus>();
        }
        /// <summary>
        /// Identical to SerializerTestService.service_wadl except for the path prefix.
        /// </summary>
        public static String service_wadl(ServiceClient client, String host, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "PowerManagerService/service.wadl";
            ServiceRequest request = client.OpenRequest(new Uri(uri, UriKind.Relative), _params);
            request.AddRequestHeader("host", host);
            ServiceResponse response = request.Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsString();
        }
    }
}
