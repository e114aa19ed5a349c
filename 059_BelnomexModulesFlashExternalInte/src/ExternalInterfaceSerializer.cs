/*
 * Turns .NET values into the XML that Flash's ExternalInterface exchanges, and back. Encoding goes
 * through Write, which hands an XmlWriter to WriteValue, and WriteValue recurses through
 * WriteProperty for dictionaries and sequences. Decoding parses with Load and then walks the
 * elements with ReadValue and ReadPropertyValue, so bad XML and unknown value elements come out as
 * FormatException.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	/// <summary>
	/// Encodes and decodes the XML of Flash's ExternalInterface protocol:
	/// &lt;invoke name=".." returntype="xml"&gt;&lt;arguments&gt;..&lt;/arguments&gt;&lt;/invoke&gt; for calls, and the value
	/// elements &lt;string&gt;, &lt;number&gt;, &lt;true/&gt;, &lt;false/&gt;, &lt;null/&gt;, &lt;undefined/&gt;,
	/// &lt;array&gt; and &lt;object&gt; (both made of &lt;property id=".."&gt;) for arguments and results.
	/// </summary>
	public static class ExternalInterfaceSerializer
	{
		/// <summary>
		/// Encodes a call to a function of the module.
		/// </summary>
		public static string EncodeInvoke(string functionName, object[] arguments)
		{
			// For example, EncodeInvoke("f", new object[] { 1, "a" }) gives an invoke named f
			// whose arguments hold <number>1</number> and <string>a</string>; null arguments give
			// an empty arguments element.
			return Write(writer =>
			{
				writer.WriteStartElement("invoke");
				writer.WriteAttributeString("name", functionName);
				writer.WriteAttributeString("returntype", "xml");
				writer.WriteStartElement("arguments");
				foreach (object argument in arguments ?? new object[0])
				{
					WriteValue(writer, argument);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			});
		}

		/// <summary>
		/// Encodes the answer to a call from the module.
		/// </summary>
		public static string EncodeResult(object value)
		{
			return Write(writer => WriteValue(writer, value));
		}

		/// <summary>
		/// Decodes a call from the module. Text that is not an invoke element throws FormatException.
		/// </summary>
		public static ExternalInterfaceCall DecodeInvoke(string xml)
		{
			XmlElement invoke = Load(xml);
			if (invoke.Name != "invoke" || !invoke.HasAttribute("name"))
			{
				throw new FormatException("Not an ExternalInterface invoke: " + invoke.Name);
			}
			XmlElement arguments = invoke["arguments"];
			object[] values = arguments == null ? new object[0] : arguments.ChildNodes.OfType<XmlElement>().Select(ReadValue).ToArray();
			return new ExternalInterfaceCall(invoke.GetAttribute("name"), values);
		}

		/// <summary>
		/// Decodes the module's answer to a call. Null or empty text (no answer) gives null.
		/// </summary>
		public static object DecodeResult(string xml)
		{
			return string.IsNullOrEmpty(xml) ? null : ReadValue(Load(xml));
		}

		private static string Write(Action<XmlWriter> write)
		{
			// Fragment conformance lets the output be a bare value element, which EncodeResult
			// needs. The writer is disposed before ToString so that its buffered text is flushed
			// into the StringWriter.
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
			{
				write(writer);
			}
			return text.ToString();
		}

		private static void WriteValue(XmlWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteElementString("null", null);
			}
			else if (value is string)
			{
				// Strings are tested before IEnumerable because a string is also a sequence of
				// chars and would otherwise be written as an array.
				writer.WriteElementString("string", (string)value);
			}
			else if (value is bool)
			{
				writer.WriteElementString((bool)value ? "true" : "false", null);
			}
			else if (value is double || value is float)
			{
				// Format "R" keeps enough digits for the double or float to parse back to the same
				// value.
				writer.WriteElementString("number", ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ulong || value is ushort || value is decimal)
			{
				writer.WriteElementString("number", Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				// Dictionaries are matched before IEnumerable because they are enumerable too.
				// Keys become ids through their invariant text, so keys 1 and "1" collide and the
				// reader keeps the later one.
				writer.WriteStartElement("object");
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					WriteProperty(writer, Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value);
				}
				writer.WriteEndElement();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartElement("array");
				int index = 0;
				foreach (object item in (IEnumerable)value)
				{
					// Ids count up from 0 in enumeration order, so a list of "x" and "y" gives
					// properties 0 and 1.
					WriteProperty(writer, (index++).ToString(CultureInfo.InvariantCulture), item);
				}
				writer.WriteEndElement();
			}
			else
			{
				// Any other type, such as a DateTime or a char, is refused.
				throw new ArgumentException("ExternalInterface cannot encode a value of type " + value.GetType().FullName + ".", "value");
			}
		}

		private static void WriteProperty(XmlWriter writer, string id, object value)
		{
			writer.WriteStartElement("property");
			writer.WriteAttributeString("id", id);
			WriteValue(writer, value);
			writer.WriteEndElement();
		}

		private static XmlElement Load(string xml)
		{
			XmlDocument document = new XmlDocument();
			try
			{
				document.LoadXml(xml);
			}
			catch (XmlException xmlException)
			{
				// Decoders thus fail with one exception type, and the parser's error is kept as
				// the inner exception.
				throw new FormatException(xmlException.Message, xmlException);
			}
			return document.DocumentElement;
		}

		private static object ReadValue(XmlElement element)
		{
			switch (element.Name)
			{
				case "string":
					return element.InnerText;
				case "number":
					// Every number decodes as a double, so an int sent as 5 comes back as 5.0.
					return double.Parse(element.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture);
				case "true":
					return true;
				case "false":
					return false;
				case "null":
				// Both undefined and null decode to null and can't be told apart afterwards.
				case "undefined":
					return null;
				case "array":
					ArrayList array = new ArrayList();
					// Ids are sorted as integers, so 10 follows 2, and gaps close up: ids 0 and 5
					// give a two-item list. A non-numeric id makes int.Parse throw
					// FormatException.
					foreach (XmlElement property in element.ChildNodes.OfType<XmlElement>().OrderBy(p => int.Parse(p.GetAttribute("id"), CultureInfo.InvariantCulture)))
					{
						array.Add(ReadPropertyValue(property));
					}
					return array;
				case "object":
					Hashtable members = new Hashtable();
					foreach (XmlElement property in element.ChildNodes.OfType<XmlElement>())
					{
						// A repeated id overwrites the earlier member.
						members[property.GetAttribute("id")] = ReadPropertyValue(property);
					}
					return members;
				default:
					throw new FormatException("Unknown ExternalInterface value element: " + element.Name);
			}
		}

		private static object ReadPropertyValue(XmlElement property)
		{
			// Only the first element child is read; any further ones are ignored.
			XmlElement value = property.ChildNodes.OfType<XmlElement>().FirstOrDefault();
			if (value == null)
			{
				throw new FormatException("ExternalInterface property '" + property.GetAttribute("id") + "' holds no value.");
			}
			return ReadValue(value);
		}
	}
}
